/*
 * Binds one JSON object whose upper-case keys map onto PascalCase properties: scalar identifiers
 * such as IDLOTE, PERAPUR and NRINSC, plus an IDEVENTOS list, an OCORRENCIAS list and a
 * RETORNOEVENTOS list. Every scalar, including DHRECEPCAO and the XMLENV and XMLRET values, is
 * kept as a string, so any parsing falls to the caller. RETORNOEVENTOS items use RetornoEvento
 * from the same namespace, which opens the nested return tree declared alongside it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005
{
    public class FatEvtRetencoesFonteRequest
    {
        [JsonProperty("IDLOTE")]
        public string IdLote { get; set; }

        /// <summary>
        /// Each element must be a JSON object with an ID key, for example [{"ID":"..."}], not a
        /// bare string.
        /// </summary>
        [JsonProperty("IDEVENTOS")]
        public List<IdEvento> IdEventos { get; set; }

        [JsonProperty("PERAPUR")]
        public string PerApur { get; set; }

        [JsonProperty("TPINSC")]
        public string TpInsc { get; set; }

        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        /// <summary>
        /// Held as text exactly as received; no date conversion happens here.
        /// </summary>
        [JsonProperty("DHRECEPCAO")]
        public string DhRecepcao { get; set; }

        [JsonProperty("VERSAOAPLICATIVORECEPCAO")]
        public string VersaoAplicativoRecepcao { get; set; }

        [JsonProperty("PROTOCOLOENVIO")]
        public string ProtocoloEnvio { get; set; }

        [JsonProperty("CDRESPOSTA")]
        public string CdResposta { get; set; }

        [JsonProperty("DESCRESPOSTA")]
        public string DescResposta { get; set; }

        [JsonProperty("OCORRENCIAS")]
        public List<Ocorrencia> Ocorrencias { get; set; }

        [JsonProperty("VERSAOPROCESSAMENTOLOTE")]
        public string VersaoProcessamentoLote { get; set; }

        [JsonProperty("IDETRANSMISSOR")]
        public string IdeTransmissor { get; set; }

        /// <summary>
        /// Stays null when the key is absent; when present, each item is read as a RetornoEvento,
        /// which carries the per-event return shapes.
        /// </summary>
        [JsonProperty("RETORNOEVENTOS")]
        public List<RetornoEvento> RetornoEventos { get; set; }

        [JsonProperty("XMLENV")]
        public string XmlEnv { get; set; }

        [JsonProperty("XMLRET")]
        public string XmlRet { get; set; }
    }

    public class IdEvento
    {
        [JsonProperty("ID")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Its keys (TIPO, LOCALIZACAO, CODIGO, DESCRICAO) differ from those of RegOcorr, so the two
    /// occurrence types cannot read each other's JSON.
    /// </summary>
    public class Ocorrencia
    {
        [JsonProperty("TIPO")]
        public string Tipo { get; set; }

        [JsonProperty("LOCALIZACAO")]
        public string Localizacao { get; set; }

        [JsonProperty("CODIGO")]
        public string Codigo { get; set; }

        [JsonProperty("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
