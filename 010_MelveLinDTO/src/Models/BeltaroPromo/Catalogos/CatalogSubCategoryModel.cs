/*
 * ICatalogoItem entry with operation, code and name strings plus a categoryCode string, whose
 * property name matches its JSON key exactly.
 */
using MelveLin.DTO.Models.BeltaroPromo.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogSubCategoryModel : ICatalogoItem
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    [JsonProperty(PropertyName = "categoryCode")]
    public string categoryCode { get; set; }
}
