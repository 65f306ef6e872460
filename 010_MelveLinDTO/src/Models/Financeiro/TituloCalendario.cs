/*
 * Request and response shapes for a title calendar. One pair gives per-day counts of payments and
 * receipts. The other gives a period summary with counts and decimal sums, overall and split into
 * payments and receipts. The two requests have identical fields.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class CalendarioSumarioDiaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class CalendarioSumarioDia
    {
        public DateTime Dia { get; set; }
        public long QtdePagamentos { get; set; }
        public long QtdeRecebimentos { get; set; }
    }

    public class CalendarioBalanceteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class CalendarioBalancete
    {
        /// <summary>
        /// Counts are long and sums are decimal. Nothing here ties the totals to the split figures.
        /// </summary>
        public long QuantidadeTotal { get; set; }
        public decimal SomatorioTotal { get; set; }

        public long QtdePagamentos { get; set; }
        public decimal SomatorioPagamentos { get; set; }

        public long QtdeRecebimentos { get; set; }
        public decimal SomatorioRecebimentos { get; set; }
    }
}
