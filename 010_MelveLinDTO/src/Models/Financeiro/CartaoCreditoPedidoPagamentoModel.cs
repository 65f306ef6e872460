/*
 * Holds the credit card options of a payment, an installment list and a capture flag, serialized
 * under the JSON keys given.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class CartaoCreditoPedidoPagamentoModel
    {
        [JsonProperty(PropertyName = "installments")]
        public IList<ParcelasModel> Parcelas { get; set; }

        [JsonProperty(PropertyName = "capture")]
        public bool Capturar { get; set; }
    }
}
