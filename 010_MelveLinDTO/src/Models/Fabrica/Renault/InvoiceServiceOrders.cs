/*
 * One invoice entry of the "Invoice" list in DocumentsServiceOrders. It carries the number,
 * series, category and type, the BIR code and CNPJ, and a service order number.
 */
using System;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region InvoiceServiceOrders

    public class InvoiceServiceOrders
    {
        [JsonProperty("Category")]
        public string Category { get; set; }

        [JsonProperty("Num")]
        public string Num { get; set; }

        [JsonProperty("NumSerie")]
        public string NumSerie { get; set; }

        /// <summary>
        /// Lower-case key; a null Type is left out when serializing.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty("CnpjBir")]
        public string CnpjBir { get; set; }

        [JsonProperty("CodBir")]
        public string CodBir { get; set; }

        [JsonProperty("ServiceOrderNumber")]
        public string ServiceOrderNumber { get; set; }
    }
    #endregion
}
