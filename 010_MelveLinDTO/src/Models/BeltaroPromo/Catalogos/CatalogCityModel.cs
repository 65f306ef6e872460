/*
 * ICatalogoItem entry with operation, name and code strings plus a state string, all serialized by
 * Newtonsoft.Json under the keys in their attributes.
 */
using MelveLin.DTO.Models.BeltaroPromo.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogCityModel : ICatalogoItem
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
    [JsonProperty(PropertyName = "state")]
    public string State { get; set; }
}
