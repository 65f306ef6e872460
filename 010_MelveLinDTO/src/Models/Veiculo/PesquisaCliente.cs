/*
 * Customer lookup with a document string, an optional numeric customer id, a chassis, and a
 * leasing value kept as text.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class PesquisaCliente
    {
        [JsonProperty("documento")]
        public string Documento { get; set; }

        [JsonProperty("cliente")]
        public int? Cliente { get; set; }

        [JsonProperty("chassi")]
        public string Chassi { get; set; }

        [JsonProperty("leasing")]
        public string Leasing { get; set; }

    }
}
