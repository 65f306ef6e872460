/*
 * ICatalogoItem entry with operation, name and code strings, which Newtonsoft.Json serializes
 * under the lowercase attribute keys.
 */
using MelveLin.DTO.Models.BeltaroPromo.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogModel : ICatalogoItem
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
}
