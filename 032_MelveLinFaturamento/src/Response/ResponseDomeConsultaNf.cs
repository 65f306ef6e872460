/*
 * Maps JSON replies that share a header/body envelope: a classification reply, an invoice query
 * reply, a manifest reply and an invoice submission reply. Every header except the query header
 * carries origin, date-time, CNPJ and XML key; the query header has only a code and message.
 * Newtonsoft.Json fills these from the keys in the attributes and leaves properties with no
 * matching key at their defaults, 0 for ints and null for strings and lists.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Response
{
    public class HeaderClassificacao
    {
        [JsonProperty("origem")]
        public string Origem { get; set; }

        [JsonProperty("dataHora")]
        public string DataHora { get; set; }
        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }
        [JsonProperty("xmlKey")]
        public string XmlKey { get; set; }
    }

    /// <summary>
    /// Unlike the other headers, this one holds a status code and message instead of the document
    /// identifiers.
    /// </summary>
    public class HeaderConsultaNFe
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// One invoice in a query result; the number is an int while the series is a string, so a
    /// missing number reads as 0.
    /// </summary>
    public class DadosNota
    {
        [JsonProperty("idNota")]
        public string IdNota { get; set; }

        [JsonProperty("serieNf")]
        public string SerieNf { get; set; }

        [JsonProperty("numeroNf")]
        public int NumeroNf { get; set; }

        [JsonProperty("lxStatusNota")]
        public int LxStatusNota { get; set; }

        [JsonProperty("xmlRecebido")]
        public string XmlRecebido { get; set; }

        [JsonProperty("cnpjFilial")]
        public string CnpjFilial { get; set; }

        [JsonProperty("cnpjEmissor")]
        public string CnpjEmissor { get; set; }

        /// <summary>
        /// Both status fields are plain ints, so a missing key reads as 0.
        /// </summary>
        [JsonProperty("statusHubFiscal")]
        public int StatusHubFiscal { get; set; }

        [JsonProperty("mensagem")]
        public string Mensagem { get; set; }

        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty("nfEmissao")]
        public string NfEmissao { get; set; }

    }

    /// <summary>
    /// The return code is an int here but a string in the manifest and submission bodies; a
    /// non-numeric code cannot convert into this field, while those string fields take numbers as
    /// text.
    /// </summary>
    public class BodyClassificacao
    {
        [JsonProperty("codigoRetorno")]
        public int CodigoRetorno { get; set; }

        [JsonProperty("mensagemRetorno")]
        public string MensagemRetorno { get; set; }

        [JsonProperty("identificadorEvento")]
        public string IdentificadorEvento { get; set; }
    }

    public class ResponseClassificacao
    {
        [JsonProperty("header")]
        public HeaderClassificacao Header { get; set; }

        [JsonProperty("body")]
        public BodyClassificacao Body { get; set; }
    }

    public class BodyConsultaNFe
    {
        [JsonProperty("codigo")]
        public int Codigo { get; set; }
        [JsonProperty("mensagem")]
        public string Mensagem { get; set; }
        /// <summary>
        /// Null when listaNotas is missing; an empty JSON array gives an empty list.
        /// </summary>
        [JsonProperty("listaNotas")]
        public List<DadosNota> ListaNotas { get; set; }
    }

    /// <summary>
    /// Top-level reply to the invoice query, pairing the code-and-message header with the note
    /// list.
    /// </summary>
    public class ConsultaNFeDomeResponse
    {
        [JsonProperty("header")]
        public HeaderConsultaNFe Header { get; set; }

        [JsonProperty("body")]
        public BodyConsultaNFe Body { get; set; }
    }

    public class HeaderManifesto
    {
        [JsonProperty("origem")]
        public string Origem { get; set; }

        [JsonProperty("dataHora")]
        public string DataHora { get; set; }
        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }
        [JsonProperty("xmlKey")]
        public string XmlKey { get; set; }
    }

    public class BodyManifesto
    {
        /// <summary>
        /// Typed as a string, so both numeric and text return codes deserialize.
        /// </summary>
        [JsonProperty("codigoRetorno")]
        public string CodigoRetorno { get; set; }

        [JsonProperty("mensagemRetorno")]
        public string MensagemRetorno { get; set; }

        [JsonProperty("identificadorEvento")]
        public string IdentificadorEvento { get; set; }
    }

    /// <summary>
    /// Manifest reply; its header has the same fields as the classification header, but its body
    /// keeps the return code as text.
    /// </summary>
    public class ResponseDomeManifesto
    {
        [JsonProperty("header")]
        public HeaderManifesto  Header { get; set; }

        [JsonProperty("body")]
        public BodyManifesto Body { get; set; }
    }

    public class HeaderEnviaNotaFiscalResponse
    {
        [JsonProperty("origem")]
        public string Origem { get; set; }

        [JsonProperty("dataHora")]
        public string DataHora { get; set; }
        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }
        [JsonProperty("xmlKey")]
        public string XmlKey { get; set; }
    }

    public class BodyEnviaNotaFiscalResponse
    {
        [JsonProperty("codigoRetorno")]
        public string CodigoRetorno { get; set; }

        [JsonProperty("mensagemRetorno")]
        public string MensagemRetorno { get; set; }

        [JsonProperty("identificadorEvento")]
        public string IdentificadorEvento { get; set; }
    }

    /// <summary>
    /// Submission reply, shaped like the manifest reply: a document-identifier header and a body
    /// with a text return code, message and event id.
    /// </summary>
    public class EnviaNotaFiscalResponse
    {
        [JsonProperty("header")]
        public HeaderEnviaNotaFiscalResponse Header { get; set; }

        [JsonProperty("body")]
        public BodyEnviaNotaFiscalResponse Body { get; set; }
    }
}
