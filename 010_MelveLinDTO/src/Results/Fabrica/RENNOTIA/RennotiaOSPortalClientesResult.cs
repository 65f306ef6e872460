/*
 * Reads a description whose JSON key is literally "<Descricao>k__BackingField", not "Descricao".
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
    public class RennotiaOSPortalClientesResult
    {
        [JsonProperty("<Descricao>k__BackingField")]
        public string Descricao { get; set; }
    }
}
