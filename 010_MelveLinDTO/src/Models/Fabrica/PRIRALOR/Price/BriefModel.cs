/*
 * Holds retail prices. PriceModelAPI reads the retailPrice JSON array. RetailPriceModel keeps one
 * price per series, model, version and configure code, with its colours, currency, status and
 * validity window.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Price
{
    public class PriceModelAPI
    {
        [JsonPropertyName("retailPrice")]
        public List<RetailPriceModelAPI> RetailPrice { get; set; }
    }

    /// <summary>
    /// Has no JsonPropertyName attributes, so under default System.Text.Json options only exact
    /// PascalCase names would bind to it.
    /// </summary>
    public class RetailPriceModel
    {
        public string SeriesCode { get; set; }
        public string ModelCode { get; set; }
        public string VersionCode { get; set; }
        public string ConfigureCode { get; set; }
        public string Currency { get; set; }
        public string ExteriorColor { get; set; }
        public string InteriorColor { get; set; }
        public double Price { get; set; }
        public string Status { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
