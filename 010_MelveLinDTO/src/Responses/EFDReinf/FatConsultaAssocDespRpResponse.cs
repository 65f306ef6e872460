/*
 * Binds a three-level JSON tree. FatConsultaAssocDespRpResponse holds a header and a RECURSOSREP
 * list. Each RecursosRep entry holds totals plus INFORECURSO and INFOPROC lists, whose leaves are
 * InfoRecurso and InfoProc. Scalars, amounts included, are strings that stay null when their key
 * is absent, and lists also stay null rather than empty, so consumers must check them before
 * iterating.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf
{
    /// <summary>
    /// Leaf under RecursosRep.InfoProc, described by TPPROC, NRPROC, CODSUSP and the VLRNRET
    /// amount.
    /// </summary>
    public class InfoProc
    {
        [JsonProperty("TPPROC")]
        public string? TpProc { get; set; } = null;
        [JsonProperty("NRPROC")]
        public string? NrProc { get; set; } = null;
        [JsonProperty("CODSUSP")]
        public string? CodSusp { get; set; } = null;
        [JsonProperty("VLRNRET")]
        public string? VlrNRet { get; set; } = null;
    }

    /// <summary>
    /// Leaf under RecursosRep.InfoRecurso; VLRBRUTO and VLRRETAPUR arrive as text, so summing them
    /// needs parsing by the caller.
    /// </summary>
    public class InfoRecurso
    {
        [JsonProperty("TPREPASSE")]
        public string? TpRepasse { get; set; } = null;
        [JsonProperty("DESCRECURSO")]
        public string? DescRecurso { get; set; } = null;
        [JsonProperty("VLRBRUTO")]
        public string? VlrBruto { get; set; } = null;
        [JsonProperty("VLRRETAPUR")]
        public string? VlrRetApur { get; set; } = null;
    }
    /// <summary>
    /// These totals are plain strings read from the JSON, not values computed from the InfoRecurso
    /// entries.
    /// </summary>
    public class RecursosRep
    {
        [JsonProperty("CNPJASSOCDESP")]
        public string? CnpjAssocDesp { get; set; } = null;
        [JsonProperty("NMRAZAOESTABASSOCDEP")]
        public string? NmRazaoEstabAssocDep { get; set; } = null;
        [JsonProperty("VLRTOTALNRET")]
        public string? VlrTotalNRet { get; set; } = null;
        [JsonProperty("VLRTOTALREP")]
        public string? VlrTotalRep { get; set; } = null;
        [JsonProperty("VLRTOTALRET")]
        public string? VlrTotalRet { get; set; } = null;

        [JsonProperty("INFORECURSO")]
        public List<InfoRecurso>? InfoRecurso { get; set; }

        [JsonProperty("INFOPROC")]
        public List<InfoProc>? InfoProc { get; set; }
    }

    public class FatConsultaAssocDespRpResponse
    {
        /// <summary>
        /// The C# property is named ID, not Id as in the sibling response classes, and code reading
        /// it must use that spelling.
        /// </summary>
        [JsonProperty("ID")]
        public string? ID { get; set; } = null;
        [JsonProperty("INDRETIF")]
        public string? IndRetif { get; set; } = null;
        [JsonProperty("NRRECIBO")]
        public string? NrRecibo { get; set; } = null;
        [JsonProperty("PERAPUR")]
        public string? PerApur { get; set; } = null;
        [JsonProperty("TPAMB")]
        public string? TpAmb { get; set; } = null;
        [JsonProperty("PROCEMI")]
        public string? ProcEmi { get; set; } = null;
        [JsonProperty("VERPROC")]
        public string? VerProc { get; set; } = null;
        [JsonProperty("TPINSC")]
        public string? TpInsc { get; set; } = null;
        [JsonProperty("NRINSC")]
        public string? NrInsc { get; set; } = null;
        [JsonProperty("TPINSCESTAB")]
        public string? TpInscEstab { get; set; } = null;
        [JsonProperty("NRINSCESTAB")]
        public string? NrInscEstab { get; set; } = null;
        [JsonProperty("NMRAZAOESTAB")]
        public string? NmRazaoEstab { get; set; } = null;
        [JsonProperty("STATUS")]
        public string? Status { get; set; } = null;

        [JsonProperty("RECURSOSREP")]
        public List<RecursosRep>? RecursosRep { get; set; }
    }

}
