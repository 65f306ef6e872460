/*
 * Binds one event record as flat upper-case strings plus a RECURSOSREP list. Each property name
 * copies its JSON key except IDREPASSE, which reads ID_REPASSE.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf
{
    public class FatEvtAssocDespRepRequest
    {
        [JsonProperty("ID")]
        public string ID { get; set; }

        [JsonProperty("ID_REPASSE")]
        public string IDREPASSE { get; set; }

        [JsonProperty("INDRETIF")]
        public string INDRETIF { get; set; }

        /// <summary>
        /// Annotated string?, as is STATUS; the other strings have no such mark, although
        /// Newtonsoft.Json leaves any of them null when its key is absent.
        /// </summary>
        [JsonProperty("NRRECIBO")]
        public string? NRRECIBO { get; set; }

        [JsonProperty("PERAPUR")]
        public string PERAPUR { get; set; }

        [JsonProperty("TPAMB")]
        public string TPAMB { get; set; }

        [JsonProperty("PROCEMI")]
        public string PROCEMI { get; set; }

        [JsonProperty("VERPROC")]
        public string VERPROC { get; set; }

        [JsonProperty("TPINSC")]
        public string TPINSC { get; set; }

        [JsonProperty("NRINSC")]
        public string NRINSC { get; set; }

        /// <summary>
        /// TPINSCESTAB and NRINSCESTAB repeat the TPINSC and NRINSC pair at a second level, so each
        /// pair is filled on its own.
        /// </summary>
        [JsonProperty("TPINSCESTAB")]
        public string TPINSCESTAB { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string NRINSCESTAB { get; set; }

        [JsonProperty("NMRAZAOESTAB")]
        public string NMRAZAOESTAB { get; set; }

        [JsonProperty("STATUS")]
        public string? STATUS { get; set; }

        /// <summary>
        /// The property and its element type share the name RECURSOSREP; inside List&lt;&gt; the
        /// name binds to the type, because only types are looked up in a type argument.
        /// </summary>
        [JsonProperty("RECURSOSREP")]
        public List<RECURSOSREP> RECURSOSREP { get; set; }
    }
}
