/*
 * Holds the boleto settings of a payment request. Newtonsoft.Json writes each property under the
 * snake_case key named in its attribute.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class BoletoPedidoPagamentoModel
    {
        [JsonProperty(PropertyName = "bank")]
        public string Banco { get; set; }

        [JsonProperty(PropertyName = "instructions")]
        public string Instrucoes { get; set; }

        [JsonProperty(PropertyName = "due_at")]
        public DateTime DataVencimento { get; set; }
    }
}
