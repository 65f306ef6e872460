/*
 * Holds the same three values as AlterarModeloTaxasModel: Empresa, CodigoTaxa and Selecionados.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class SelVeiTaxaModeloModel
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
        public int CodigoTaxa { get; set; }
    }
}
