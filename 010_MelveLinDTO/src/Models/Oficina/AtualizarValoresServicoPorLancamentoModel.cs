/*
 * Adds discount and withheld-tax values to the inherited Empresa, Revenda, NroOS and NroLancamento
 * key of one service entry.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizarValoresServicoPorLancamentoModel : OfiServicoOSKeyModel
    {
        /// <summary>
        /// PerDesconto, ValDesconto and TipoDesconto are non-nullable, so when they are not sent
        /// they hold zero or '\0' rather than null.
        /// </summary>
        public decimal PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal? ValDescontoFranquia { get; set; }
        public char TipoDesconto { get; set; }
        public decimal? ValIssRetido { get; set; }
        public decimal? ValInssRetido { get; set; }
        public decimal? ValDescontoIrrf { get; set; }
        public decimal? PctIrrf { get; set; }
        public decimal? BaseDescontoIrrf { get; set; }
        public string DescCategoriaIrrf { get; set; }
    }
}
