/*
 * Miscellaneous block of a ServiceOrder under "Several". It covers the client parts request,
 * payment condition, authorization date and person, contact, budget revision, mobility and
 * warranty flags, totals and next revision data.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region SeveralServiceOrders

    public class SeveralServiceOrders
    {
        [JsonProperty("ClientSolParts")]
        public string ClientSolParts { get; set; }

        [JsonProperty("PaymentCond")]
        public string PaymentCond { get; set; }

        [JsonProperty("DatePermission")]
        public string DatePermission { get; set; }

        /// <summary>
        /// CurrentAvgKm, NextRevisionDate, NextRevisionKm, ResponPermission and TypeContact are
        /// object, so numbers, strings or null arrive without a conversion error. With default
        /// settings a date-shaped string here may be read as a DateTime.
        /// </summary>
        [JsonProperty("CurrentAvgKm")]
        public object CurrentAvgKm { get; set; }

        [JsonProperty("Obs")]
        public string Obs { get; set; }

        [JsonProperty("NextRevisionDate")]
        public object NextRevisionDate { get; set; }

        [JsonProperty("NextRevisionKm")]
        public object NextRevisionKm { get; set; }

        [JsonProperty("ResponPermission")]
        public object ResponPermission { get; set; }

        [JsonProperty("ResponContact")]
        public string ResponContact { get; set; }

        [JsonProperty("BudgetRevision")]
        public string BudgetRevision { get; set; }

        [JsonProperty("ServMob")]
        public string ServMob { get; set; }

        [JsonProperty("ServWarranty")]
        public string ServWarranty { get; set; }

        [JsonProperty("TypeContact")]
        public object TypeContact { get; set; }

        /// <summary>
        /// Totals are strings, so no numeric parsing or rounding happens on read or write.
        /// </summary>
        [JsonProperty("GrandTotal")]
        public string GrandTotal { get; set; }

        [JsonProperty("VlEstimate")]
        public string VlEstimate { get; set; }
    }
    #endregion
}
