/*
 * Body of a service order inside DmsdiServiceOrdersRequest. It composes the client, miscellaneous,
 * sender, identification, documents, requests and vehicle blocks under fixed JSON keys. Any block
 * missing from the JSON stays null, so each one must be checked before use.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class ServiceOrder
    {
        [JsonProperty("Client")]
        public ClientServiceOrders Client { get; set; }

        [JsonProperty("CreateDate")]
        public string CreateDate { get; set; }

        [JsonProperty("Several")]
        public SeveralServiceOrders Several { get; set; }

        [JsonProperty("Sender")]
        public SenderServiceOrders Sender { get; set; }

        [JsonProperty("Ide")]
        public IdeServiceOrders Ide { get; set; }

        [JsonProperty("Documents")]
        public DocumentsServiceOrders Documents { get; set; }

        [JsonProperty("Requests")]
        public RequestsServiceOrders Requests { get; set; }

        [JsonProperty("Vehicle")]
        public VehicleServiceOrders Vehicle { get; set; }
    }
}
