/*
 * Maps the nested JSON object that describes a politically exposed person's public role: function,
 * public body, start and end of office, CPF and name. All values are strings, including the dates,
 * and a null property is left out on serialization. Pessoa holds one instance under its
 * politicamenteExposta key.
 */
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class PoliticamenteExposta
    {

        [JsonProperty("funcao", NullValueHandling = NullValueHandling.Ignore)]
        public string Funcao { get; set; }

        [JsonProperty("orgao", NullValueHandling = NullValueHandling.Ignore)]
        public string Orgao { get; set; }

        [JsonProperty("dataInicioExercicio", NullValueHandling = NullValueHandling.Ignore)]
        public string DataInicioExercicio { get; set; }

        [JsonProperty("cpf", NullValueHandling = NullValueHandling.Ignore)]
        public string Cpf { get; set; }

        [JsonProperty("nome", NullValueHandling = NullValueHandling.Ignore)]
        public string Nome { get; set; }

        [JsonProperty("dataFimExercicio", NullValueHandling = NullValueHandling.Ignore)]
        public string DataFimExercicio { get; set; }

    }
}
