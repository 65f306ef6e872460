/*
 * Client block of a service order, read and written as JSON through Newtonsoft; ServiceOrder holds
 * one instance under its "Client" key. Each property has an explicit JSON name, so the key stays
 * fixed even if the serializer is set up with a naming strategy.
 */
using System;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region ClientServiceOrders

    public class ClientServiceOrders
    {
        [JsonProperty("ZipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("City")]
        public string City { get; set; }

        [JsonProperty("Cnpj")]
        public string Cnpj { get; set; }

        /// <summary>
        /// Cpf, Rg, the three phone fields and both OtherDoc fields are typed object. Any JSON
        /// token, whether a string, number, nested object or null, is accepted here without a type
        /// conversion error.
        /// </summary>
        [JsonProperty("Cpf")]
        public object Cpf { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Address")]
        public string Address { get; set; }

        [JsonProperty("Neighborhood")]
        public string Neighborhood { get; set; }

        [JsonProperty("Complement")]
        public string Complement { get; set; }

        [JsonProperty("Number")]
        public string Number { get; set; }

        [JsonProperty("State")]
        public string State { get; set; }

        [JsonProperty("CelNumber")]
        public object CelNumber { get; set; }

        [JsonProperty("ComPhone")]
        public object ComPhone { get; set; }

        [JsonProperty("ResPhone")]
        public object ResPhone { get; set; }

        [JsonProperty("Ie")]
        public string Ie { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Rg")]
        public object Rg { get; set; }

        /// <summary>
        /// This is the only lower-case key in the class. A null Type is left out of the output
        /// instead of being written as null.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty("OtherDoc")]
        public object OtherDoc { get; set; }

        [JsonProperty("OtherDocType")]
        public object OtherDocType { get; set; }
    }
    #endregion
}
