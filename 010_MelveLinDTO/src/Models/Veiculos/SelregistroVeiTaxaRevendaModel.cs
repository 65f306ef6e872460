/*
 * Plain request holding Empresa, Codigo and a Selecionados string, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class SelregistroVeiTaxaRevendaModel
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
        public int Codigo { get; set; }
    }
}
