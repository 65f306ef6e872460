/*
 * Catalog entry implementing ICatalogoItem with operation, name and code strings plus a familyCode
 * string, each serialized by Newtonsoft.Json under its attribute key.
 */
using MelveLin.DTO.Models.BeltaroPromo.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogCategoryModel : ICatalogoItem
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
    [JsonProperty(PropertyName = "familyCode")]
    public string FamilyCode { get; set; }
}
