/*
 * Holds the outgoing invoice totals, including IPI, PIS and COFINS values, under the same six key
 * fields as FatMovimento.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FatMovimentoSaidaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// SerieNotaFiscal is marked nullable here, unlike in the sibling invoice classes.
        /// </summary>
        public string? SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public decimal? TotNotaFiscal { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValFretePf { get; set; }
        /// <summary>
        /// CalcularIpi is a nullable char flag stored next to TotIpi.
        /// </summary>
        public char? CalcularIpi { get; set; }
        public decimal? TotIpi { get; set; }
        public decimal? ValPis { get; set; }
        public decimal? ValCofins { get; set; }
    }
}
