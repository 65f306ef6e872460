/*
 * Holds one company participation record that Newtonsoft.Json reads from or writes to JSON. It
 * carries an outcome flag and message, then the company's name, share, CNPJ, entry date, role,
 * full address, registration status, last-update text and a restriction flag. Every property is
 * nullable and is skipped on serialization when null, so written JSON carries only the keys that
 * were set. A missing or null key leaves its property null. ParticipacaoEmpresaV2 gathers these
 * records in a list.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ParticipacaoEmpresa
    {

        /// <summary>
        /// Bound to the key spelled sucess, unlike the success key that ParticipacaoEmpresaV2 and
        /// Pessoa use, so this string decides which payload field fills it. Null here means the key
        /// was absent or null, not false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sucess", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Sucess { get; set; }

        [Newtonsoft.Json.JsonProperty("message", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("nome", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Nome { get; set; }

        /// <summary>
        /// Kept as text, not a number, so code that sums or compares shares must parse it and
        /// handle a null or unparseable value first.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("percentualParticipacao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PercentualParticipacao { get; set; }

        [Newtonsoft.Json.JsonProperty("cnpj", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Cnpj { get; set; }

        /// <summary>
        /// This date and DataUltimaAtualizacao stay as unparsed strings, and no format is checked
        /// on reading.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dataEntrada", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DataEntrada { get; set; }

        [Newtonsoft.Json.JsonProperty("cargo", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Cargo { get; set; }

        [Newtonsoft.Json.JsonProperty("endereco", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Endereco { get; set; }

        [Newtonsoft.Json.JsonProperty("cidade", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Cidade { get; set; }

        [Newtonsoft.Json.JsonProperty("bairro", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Bairro { get; set; }

        [Newtonsoft.Json.JsonProperty("cep", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Cep { get; set; }

        [Newtonsoft.Json.JsonProperty("uf", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Uf { get; set; }

        [Newtonsoft.Json.JsonProperty("numero", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Numero { get; set; }

        [Newtonsoft.Json.JsonProperty("complemento", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Complemento { get; set; }


        [Newtonsoft.Json.JsonProperty("situacaoReceita", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SituacaoReceita { get; set; }

        [Newtonsoft.Json.JsonProperty("dataUltimaAtualizacao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DataUltimaAtualizacao { get; set; }

        [Newtonsoft.Json.JsonProperty("restricao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Restricao { get; set; }

    }
}
