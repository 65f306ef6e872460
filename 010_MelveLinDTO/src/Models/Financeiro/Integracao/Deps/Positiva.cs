/*
 * Maps one JSON metric entry with a name, description, score and impact. The two numbers are
 * nullable doubles, and any null property is dropped on serialization.
 */
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Positiva
    {

        [JsonProperty("metrica", NullValueHandling = NullValueHandling.Ignore)]
        public string Metrica { get; set; }

        [JsonProperty("descricao", NullValueHandling = NullValueHandling.Ignore)]
        public string Descricao { get; set; }

        [JsonProperty("pontuacao", NullValueHandling = NullValueHandling.Ignore)]
        public double? Pontuacao { get; set; }

        [JsonProperty("impacto", NullValueHandling = NullValueHandling.Ignore)]
        public double? Impacto { get; set; }

    }
}
