/*
 * ICatalogoItem entry holding operation, code and name strings, which Newtonsoft.Json serializes
 * under the lowercase attribute keys.
 */
using MelveLin.DTO.Models.BeltaroPromo.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogPaymentCodeModel : ICatalogoItem
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
}
