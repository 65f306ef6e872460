/*
 * Wraps a single estoques object whose only field is a nullable id.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoDataStock
    {
        [JsonProperty("estoques")]
        public EstoquesDataStock Estoques { get; set; }
    }

    public class EstoquesDataStock
    {
        [JsonProperty("id")]
        public int? Id { get; set; }
    }
}
