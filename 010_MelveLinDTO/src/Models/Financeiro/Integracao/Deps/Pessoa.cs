/*
 * Maps a JSON person lookup result: an outcome flag and message, and identity fields such as CPF,
 * name, ID document and mother's name. It also holds age, registration status, birth date,
 * presumed income, schooling and nationality, plus nested Obito and PoliticamenteExposta objects.
 * Every property is nullable and skipped on serialization when null. Apart from the flag and the
 * two nested objects, values are strings, so age, birth date and income need parsing before any
 * arithmetic or date logic.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Pessoa
    {


        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("cpf", NullValueHandling = NullValueHandling.Ignore)]
        public string Cpf { get; set; }

        [JsonProperty("nome", NullValueHandling = NullValueHandling.Ignore)]
        public string Nome { get; set; }

        [JsonProperty("identidade", NullValueHandling = NullValueHandling.Ignore)]
        public string Identidade { get; set; }

        [JsonProperty("nomeMae", NullValueHandling = NullValueHandling.Ignore)]
        public string NomeMae { get; set; }

        [JsonProperty("idade", NullValueHandling = NullValueHandling.Ignore)]
        public string Idade { get; set; }

        [JsonProperty("situacaoCadastral", NullValueHandling = NullValueHandling.Ignore)]
        public string SituacaoCadastral { get; set; }

        [JsonProperty("dataNascimento", NullValueHandling = NullValueHandling.Ignore)]
        public string DataNascimento { get; set; }

        [JsonProperty("rendaPresumida", NullValueHandling = NullValueHandling.Ignore)]
        public string RendaPresumida { get; set; }

        [JsonProperty("escolaridade", NullValueHandling = NullValueHandling.Ignore)]
        public string Escolaridade { get; set; }

        [JsonProperty("nacionalidade", NullValueHandling = NullValueHandling.Ignore)]
        public string Nacionalidade { get; set; }

        /// <summary>
        /// Null when the payload has no obito object, so check it before reading its members.
        /// </summary>
        [JsonProperty("obito", NullValueHandling = NullValueHandling.Ignore)]
        public Obito Obito { get; set; }

        [JsonProperty("politicamenteExposta", NullValueHandling = NullValueHandling.Ignore)]
        public PoliticamenteExposta PoliticamenteExposta { get; set; }
    }
}
