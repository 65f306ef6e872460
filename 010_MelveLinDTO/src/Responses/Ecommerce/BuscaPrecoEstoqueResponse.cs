/*
 * Builds the JSON price and stock payload. The five identity fields are hidden from JSON and feed
 * only the computed sku and priceListId strings. The optional prices are left out of the output
 * when they equal zero.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Ecommerce
{
    public class BuscaPrecoEstoqueResponse
    {
        /// <summary>
        /// Hidden from JSON; these values reach the output only through Sku and PriceListId.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ItemEstoquePub { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public long ItemEstoque { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public int IndiceBeltaroEcommerce { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public int Empresa { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public int Revenda { get; set; }

        /// <summary>
        /// Empresa 1, Revenda 2, ItemEstoque 345 and ItemEstoquePub "ABC" give "1:2-345-ABC". A
        /// null ItemEstoquePub becomes empty text in interpolation, which gives "1:2-345-".
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "sku")]
        public string Sku => $"{Empresa}:{Revenda}-{ItemEstoque}-{ItemEstoquePub}";

        [Newtonsoft.Json.JsonProperty(PropertyName = "listPrice")]
        public double ListPrice { get; set; }

        /// <summary>
        /// Empresa 1 and Revenda 2 give "1.2".
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "priceListId")]
        public string PriceListId => $"{Empresa}.{Revenda}";

        [Newtonsoft.Json.JsonProperty(PropertyName = "updatedAt")]
        public string UpdatedAt { get; set; }

        /// <summary>
        /// NullValueHandling never applies to a non-nullable double. DefaultValueHandling.Ignore
        /// drops the key when the value is 0.0, so a zero price is left out rather than sent as 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "priceTable", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double PriceTable { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "priceDesk", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double PriceDesk { get; set; }

        /// <summary>
        /// Mirrors ListPrice, so it is left out whenever ListPrice is 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "priceIncreased", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double PriceIncreased => ListPrice;

        [Newtonsoft.Json.JsonProperty(PropertyName = "priceAverage", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double PriceAverage { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "priceAlternative", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double PriceAlternative { get; set; }

        /// <summary>
        /// An int is never null, so this setting has no effect and availableQuantity is written
        /// even when it is 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "availableQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public int AvailableQuantity { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "totalQuantity")]
        public int TotalQuantity { get; set; }
    }
}
