/*
 * ICatalogoItem entry pairing a store code with an item code and a stock value. The stock value is
 * a string rather than a number, and the store property name is lowercase, though its JSON key
 * matches.
 */
using MelveLin.DTO.Models.BeltaroPromo.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogItemStockModel : ICatalogoItem
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    [JsonProperty(PropertyName = "store")]
    public string store { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
    [JsonProperty(PropertyName = "stock")]
    public string Stock { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
}
