/*
 * Maps one partner entry of a company's ownership table from JSON: share, name, document, entry
 * date, role in the company, city, state, postal code and two flags. Participation and entry date
 * are plain strings, so any numeric or date use needs parsing. All properties are nullable and
 * omitted on serialization when null, and QuadroSocietarioV2 holds a list of these entries.
 */
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class QuadroSocietario
    {
        [JsonProperty("participacao", NullValueHandling = NullValueHandling.Ignore)]
        public string Participacao { get; set; }

        [JsonProperty("nome", NullValueHandling = NullValueHandling.Ignore)]
        public string Nome { get; set; }

        [JsonProperty("documento", NullValueHandling = NullValueHandling.Ignore)]
        public string Documento { get; set; }

        [JsonProperty("dataEntrada", NullValueHandling = NullValueHandling.Ignore)]
        public string DataEntrada { get; set; }

        [JsonProperty("cargoSociedade", NullValueHandling = NullValueHandling.Ignore)]
        public string CargoSociedade { get; set; }

        [JsonProperty("cidade", NullValueHandling = NullValueHandling.Ignore)]
        public string Cidade { get; set; }

        [JsonProperty("uf", NullValueHandling = NullValueHandling.Ignore)]
        public string Uf { get; set; }

        [JsonProperty("cep", NullValueHandling = NullValueHandling.Ignore)]
        public string Cep { get; set; }

        /// <summary>
        /// Null means the key was absent or null, so a caller should not read it as false.
        /// </summary>
        [JsonProperty("alerta", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Alerta { get; set; }

        [JsonProperty("restricao", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Restricao { get; set; }
    }
}
