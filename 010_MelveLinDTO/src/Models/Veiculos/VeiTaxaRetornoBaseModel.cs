/*
 * Three-part key (Empresa, Codigo, TabelaRetorno) used as IdentificadorRegistro for retorno rows.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaRetornoBaseModel
    {
        public int Empresa { get; set; }
        public int Codigo { get; set; }
        public string TabelaRetorno { get; set; }
    }
}
