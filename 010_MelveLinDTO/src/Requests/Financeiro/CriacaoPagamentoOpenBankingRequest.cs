/*
 * Payment-creation body whose Portuguese-named properties are serialized by Newtonsoft.Json under
 * the names account_id, barcode and scheduled_to.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class CriacaoPagamentoOpenBankingRequest
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }
        [JsonProperty("barcode")]
        public string CodigoDeBarras { get; set; }
        /// <summary>
        /// Nullable; with Newtonsoft's default null handling an unset value is written as
        /// scheduled_to null.
        /// </summary>
        [JsonProperty("scheduled_to")]
        public DateTime? DataAgendamento { get; set; }
    }
}
