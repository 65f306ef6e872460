/*
 * Carries one record of line, product, grouping and OS type codes with their descriptions and
 * change fields. Every member is a string with no validation or logic, and unset members read as
 * null.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiLinhaProdutoResult
    {
        public string DealerId { get; set; }
        public string Linha { get; set; }
        public string DescricaoLinha { get; set; }
        public string AlteracaoLinha { get; set; }
        public string LinhaCodProduto { get; set; }
        public string AlteracaoLinhaCodProduto { get; set; }
        public string AgrupamentoOs { get; set; }
        public string DescricaoAgrupamentoOs { get; set; }
        public string AlteracaoAgrupamentoOs { get; set; }
        public string TipoOs { get; set; }
        public string DescricaoTipoOs { get; set; }
        public string AlteracaoTipoOs { get; set; }
    }
}
