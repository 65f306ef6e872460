/*
 * Item entry for Newtonsoft.Json with operation, code, name, four level strings, supplier, brand,
 * detail and sublinea. Unlike most entries here, it does not implement ICatalogoItem.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogItemModel
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    /// <summary>
    /// Unitprice is the only numeric field and is written as a JSON number. Its key is all
    /// lowercase, "unitprice", not camel case.
    /// </summary>
    [JsonProperty(PropertyName = "unitprice")]
    public decimal Unitprice { get; set; }
    [JsonProperty(PropertyName = "level1")]
    public string Level1 { get; set; }
    [JsonProperty(PropertyName = "level2")]
    public string Level2 { get; set; }
    [JsonProperty(PropertyName = "level3")]
    public string Level3 { get; set; }
    [JsonProperty(PropertyName = "level4")]
    public string Level4 { get; set; }
    [JsonProperty(PropertyName = "supplier")]
    public string Supplier { get; set; }
    [JsonProperty(PropertyName = "brand")]
    public string Brand { get; set; }
    [JsonProperty(PropertyName = "detail")]
    public string Detail { get; set; }
    [JsonProperty(PropertyName = "sublinea")]
    public string Sublinea { get; set; }
}
