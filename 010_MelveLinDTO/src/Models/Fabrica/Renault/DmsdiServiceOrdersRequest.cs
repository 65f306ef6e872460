/*
 * Top-level JSON envelope that wraps one ServiceOrder with the BIR code and CNPJ and their parent
 * counterparts, plus a timestamp.
 */
using System;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class DmsdiServiceOrdersRequest
    {
        [JsonProperty("BirCnpj")]
        public string BirCnpj { get; set; }

        [JsonProperty("ParentCnpj")]
        public string ParentCnpj { get; set; }

        [JsonProperty("BirCode")]
        public string BirCode { get; set; }

        [JsonProperty("ParentBirCode")]
        public string ParentBirCode { get; set; }

        [JsonProperty("ServiceOrder")]
        public ServiceOrder ServiceOrder { get; set; }

        /// <summary>
        /// This DateTime is not nullable, so if it is never set it holds DateTime.MinValue and is
        /// still serialized.
        /// </summary>
        [JsonProperty("Timestamp")]
        public DateTime Timestamp { get; set; }
    }
}
