/*
 * Pairs a CodigoTaxa and Empresa with a Selecionados string of chosen entries.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class AlterarModeloTaxasModel
    {
        public int Empresa { get; set; }
        public int CodigoTaxa { get; set; }
        public string Selecionados { get; set; }
    }
}
