/*
 * Nested JSON model in which RECURSOSREP holds totals as strings plus lists of INFORECURSO and
 * INFOPROC entries. Each JsonProperty key matches its property name exactly. The lists are not
 * pre-created, so they are null whenever their key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf
{
    public class RECURSOSREP
    {
        [JsonProperty("CNPJASSOCDESP")]
        public string CNPJASSOCDESP { get; set; }

        /// <summary>
        /// Amounts are strings, so their formatting and decimal separators pass through unchanged,
        /// and any arithmetic needs a parse first.
        /// </summary>
        [JsonProperty("VLRTOTALNRET")]
        public string VLRTOTALNRET { get; set; }

        [JsonProperty("VLRTOTALREP")]
        public string VLRTOTALREP { get; set; }

        [JsonProperty("VLRTOTALRET")]
        public string VLRTOTALRET { get; set; }

        [JsonProperty("INFORECURSO")]
        public List<INFORECURSO> INFORECURSO { get; set; }

        [JsonProperty("INFOPROC")]
        public List<INFOPROC> INFOPROC { get; set; }
    }

    public class INFORECURSO
    {
        [JsonProperty("TPREPASSE")]
        public string TPREPASSE { get; set; }

        [JsonProperty("DESCRECURSO")]
        public string DESCRECURSO { get; set; }

        [JsonProperty("VLRBRUTO")]
        public string VLRBRUTO { get; set; }

        [JsonProperty("VLRRETAPUR")]
        public string VLRRETAPUR { get; set; }
    }

    public class INFOPROC
    {
        [JsonProperty("TPPROC")]
        public string TPPROC { get; set; }

        [JsonProperty("NRPROC")]
        public string NRPROC { get; set; }

        [JsonProperty("CODSUSP")]
        public string CODSUSP { get; set; }

        [JsonProperty("VLRNRET")]
        public string VLRNRET { get; set; }

    }
}
