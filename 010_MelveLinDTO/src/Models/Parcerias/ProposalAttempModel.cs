/*
 * Newtonsoft reply for one proposal attempt. It holds the monthly rate, bank, table, term,
 * installment flow and external simulation uuid. The monetary keys are in cents.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class ProposalAttempModel
    {
        /// <summary>
        /// Nullable, so a missing monthly rate stays null.
        /// </summary>
        [JsonProperty(PropertyName = "cet_monthly")]
        public double? Taxa { get; set; }
        [JsonProperty(PropertyName = "bank")]
        public BankModel Banco { get; set; }
        [JsonProperty(PropertyName = "table")]
        public TableModel Tabela { get; set; }
        /// <summary>
        /// Amount in cents: 1500000 means 15000.00. It is a double here, while
        /// FinancedAmountInCents below is an int.
        /// </summary>
        [JsonProperty(PropertyName = "value_in_cents")]
        public double Valor { get; set; }
        [JsonProperty(PropertyName = "term_financing")]
        public int Prazo { get; set; }
        /// <summary>
        /// Each element's value_cents is one installment, also in cents. A 12-month term normally
        /// gives 12 entries, but nothing in this class enforces it.
        /// </summary>
        [JsonProperty(PropertyName = "payment_flow")]
        public List<PaymentModel> Pagamentos { get; set; }
        [JsonProperty(PropertyName = "input_financing_in_cents")]
        public double ValorEntrada { get; set; }
        [JsonProperty(PropertyName = "external_simulation_uuid")]
        public string? Uuid { get; set; }
        [JsonProperty(PropertyName = "financed_amount_in_cents")]
        public int FinancedAmountInCents { get; set; }
    }

    public class TableModel
    {
        [JsonProperty(PropertyName = "description")]
        public string DescTabela { get; set; }
    }

    public class BankModel
    {
        [JsonProperty(PropertyName = "id")]
        public int IdBanco { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string? DescBanco { get; set; }
    }

    public class PaymentModel
    {
        [JsonProperty(PropertyName = "value_cents")]
        public double Parcela { get; set; }
    }
}
