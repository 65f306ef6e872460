/*
 * Maps one JSON total with a description, a nullable double amount and a percentage kept as text;
 * null properties are omitted on serialization.
 */
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ResponsabilidadeTotal
    {

        [JsonProperty("descricao", NullValueHandling = NullValueHandling.Ignore)]
        public string Descricao { get; set; }

        [JsonProperty("valor", NullValueHandling = NullValueHandling.Ignore)]
        public double? Valor { get; set; }

        [JsonProperty("percentual", NullValueHandling = NullValueHandling.Ignore)]
        public string Percentual { get; set; }

    }
}
