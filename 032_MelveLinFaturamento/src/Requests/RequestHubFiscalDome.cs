/*
 * Defines request bodies for an external fiscal service covering authentication, invoice query and
 * invoice submission, each mapped to JSON keys by JsonProperty. EnviaNotaFiscalDomeRequest nests a
 * header object and a body object, while DadosNfEnvioDome holds similar fields in one flat class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MelveLin.Faturamento.Requests
{
    public class AuthBodyDome
    {
        /// <summary>
        /// The C# names differ from the wire names: DomeId goes out as userId and DomeKey as
        /// accessKey.
        /// </summary>
        [JsonProperty("userId")]
        public string DomeId { get; set; }

        [JsonProperty("accessKey")]
        public string DomeKey { get; set; }
    }

    public class ConsultaNFeDomeRequest
    {
        [JsonProperty("cnpjEmissor")]
        public string CnpjEmissor { get; set; }

        [JsonProperty("cnpjFilial")]
        public string CnpjFilial { get; set; }

        [JsonProperty("serieNf")]
        public string SerieNf { get; set; }

        [JsonProperty("numeroNf")]
        public string NumeroNf { get; set; }

        /// <summary>
        /// Nullable, so the status can be left null instead of being sent as 0.
        /// </summary>
        [JsonProperty("lxStatusHubFiscal")]
        public int? LxStatusHubFiscal { get; set; }
    }

    /// <summary>
    /// With no JsonProperty attributes, these properties serialize under their PascalCase C# names
    /// when default settings are used.
    /// </summary>
    public class DadosNfEnvioDome
    {
        public string Origem { get; set; }
        public string DataHora { get; set; }
        public string Cnpj { get; set; }
        public string XmlKey { get; set; }
        public string NumeroNota { get; set; }
        public string NumeroSerie { get; set; }
        public string XmlBase64 { get; set; }
    }

    public class HeaderEnviaNotaFiscal
    {
        [JsonProperty("origem")]
        public string Origem { get; set; }

        [JsonProperty("numeroNota")]
        public string NumeroNota { get; set; }

        [JsonProperty("numeroSerie")]
        public string NumeroSerie { get; set; }

        [JsonProperty("dataHora")]
        public string DataHora { get; set; }

        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty("xmlKey")]
        public string XmlKey { get; set; }
    }
    public class BodyEnviaNotaFiscal
    {
        [JsonProperty("tipoNota")]
        public string TipoNota { get; set; }

        [JsonProperty("tipoEvento")]
        public string TipoEvento { get; set; }

        [JsonProperty("xmlBase64")]
        public string XmlBase64 { get; set; }
    }

    public class EnviaNotaFiscalDomeRequest
    {
        [JsonProperty("header")]
        public HeaderEnviaNotaFiscal Header { get; set; }

        [JsonProperty("body")]
        public BodyEnviaNotaFiscal Body { get; set; }
        /// <summary>
        /// The parameter names match the properties, so Newtonsoft.Json can bind header and body
        /// through this constructor when deserializing.
        /// </summary>
        public EnviaNotaFiscalDomeRequest(HeaderEnviaNotaFiscal Header, BodyEnviaNotaFiscal Body)
        {
            this.Header = Header;
            this.Body = Body;
        }
    }
}
