/*
 * Codigo, Empresa and TabelaRetorno redeclare and hide the base properties, so values set here are
 * not visible through a VeiTaxaRetornoBaseModel reference.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaRetornoModel : VeiTaxaRetornoBaseModel
    {
        public int Codigo { get; set; }
        public int Empresa { get; set; }
        public string InativoConsultas { get; set; }
        public string TabelaRetorno { get; set; }
        public string TaxaRetorno { get; set; }
    }
}
