/*
 * Maps the JSON reply to a CT-e query: the document's key, number, series, parties and their
 * CNPJs, protocols, received XML and the NF-e list it covers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Response
{
    public class Nfe
    {
        [JsonProperty("chaveNfe")]
        public string ChaveNfe { get; set; }

        /// <summary>
        /// These ints are not nullable, so a missing number or series reads as 0.
        /// </summary>
        [JsonProperty("numero")]
        public int Numero { get; set; }

        [JsonProperty("serie")]
        public int Serie { get; set; }
    }

    public class ConsultaCteResponse
    {
        [JsonProperty("chaveCte")]
        public string ChaveCte { get; set; }

        /// <summary>
        /// The CT-e number and series are also plain ints and default to 0 when their keys are
        /// missing.
        /// </summary>
        [JsonProperty("numero")]
        public int Numero { get; set; }

        [JsonProperty("serie")]
        public int Serie { get; set; }

        [JsonProperty("emitente")]
        public string Emitente { get; set; }

        [JsonProperty("cnpjEmitente")]
        public string CnpjEmitente { get; set; }

        [JsonProperty("dataEmissao")]
        public string DataEmissao { get; set; }

        [JsonProperty("remetente")]
        public string Remetente { get; set; }

        [JsonProperty("cnpjRemetente")]
        public string CnpjRemetente { get; set; }

        [JsonProperty("destinatario")]
        public string Destinatario { get; set; }

        [JsonProperty("cnpjDestinatario")]
        public string CnpjDestinatario { get; set; }

        [JsonProperty("protocoloAutorizacao")]
        public string ProtocoloAutorizacao { get; set; }

        [JsonProperty("protocoloCancelamento")]
        public string ProtocoloCancelamento { get; set; }

        /// <summary>
        /// The received XML is kept as the raw string the service sends, with no parsing here.
        /// </summary>
        [JsonProperty("xmlRecebido")]
        public string XmlRecebido { get; set; }

        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }

        /// <summary>
        /// Null when the reply has no nfes key; each entry gives one NF-e key, number and series.
        /// </summary>
        [JsonProperty("nfes")]
        public List<Nfe> Nfes { get; set; }
    }
}
