/*
 * Maps upper-case JSON keys to properties through Newtonsoft attributes, describing a header
 * record, a nested list of groups, the payment entries inside each group, and the process entries
 * inside each payment. FatConsultaBenefNaoIdentificadoResponse is the full tree: IdeNat holds
 * InfoPgto, and InfoPgto holds InfoProcRet. FatConsultaBenefNaoIdentificadoCapa repeats the header
 * without the tree and adds two status keys. SelectInfoPgto mirrors InfoPgto with a typed date and
 * typed amounts, and it has an identifier key in place of the nested list. No member holds logic.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4040
{
    /// <summary>
    /// Root of the tree. Each scalar is declared as string, so values arrive as the source's text,
    /// numbers included. A scalar stays null when its key is missing.
    /// </summary>
    public class FatConsultaBenefNaoIdentificadoResponse
    {
        [JsonProperty("ID")]
        public string? Id { get; set; } = null;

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

        [JsonProperty("PROTOCOLOENVIO")]
        public string? ProtocoloEnvio { get; set; } = null;

        /// <summary>
        /// Stays null rather than empty when the key is absent, so code walking IdeNat, then
        /// InfoPgto, then InfoProcRet must check each level.
        /// </summary>
        [JsonProperty("IDENAT")]
        public List<IdeNat>? IdeNat { get; set; }
    }

    /// <summary>
    /// Header-only shape with the same keys as the root except IDENAT, plus STATUSEFDEVENTOS and
    /// STATUSEFDEVTRET, so one JSON header can bind to either class.
    /// </summary>
    public class FatConsultaBenefNaoIdentificadoCapa
    {
        [JsonProperty("ID")]
        public string? Id { get; set; } = null;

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

        [JsonProperty("STATUSEFDEVENTOS")]
        public string? StatusEfdEventos { get; set; } = null;

        [JsonProperty("STATUSEFDEVTRET")]
        public string? StatusEfdEvtRet { get; set; } = null;

        [JsonProperty("STATUS")]
        public string? Status { get; set; } = null;

        [JsonProperty("PROTOCOLOENVIO")]
        public string? ProtocoloEnvio { get; set; } = null;
    }

    /// <summary>
    /// Groups payment entries under the NATREND value; both members may be null.
    /// </summary>
    public class IdeNat
    {
        [JsonProperty("NATREND")]
        public string? NatRend { get; set; }

        [JsonProperty("INFOPGTO")]
        public List<InfoPgto>? InfoPgto { get; set; }
    }

    /// <summary>
    /// The DTFG date and the amounts are strings here, so arithmetic or date handling needs parsing
    /// by the caller; SelectInfoPgto binds the same keys to typed members.
    /// </summary>
    public class InfoPgto
    {
        [JsonProperty("TPINSCESTAB")]
        public string? TpInscEstab { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string? NrInscEstab { get; set; }

        [JsonProperty("NMRAZAOESTAB")]
        public string? NmRazaoEstab { get; set; }

        [JsonProperty("DTFG")]
        public string? DtFG { get; set; }

        [JsonProperty("VLRLIQ")]
        public string? VlrLiq { get; set; }

        [JsonProperty("VLRBASEIR")]
        public string? VlrBaseIr { get; set; }

        [JsonProperty("VLRIR")]
        public string? VlrIr { get; set; }

        [JsonProperty("DESCR")]
        public string? Descr { get; set; }

        [JsonProperty("INFOPROCRET")]
        public List<InfoProcRet>? InfoProcRet { get; set; }

        [JsonProperty("ORIGEM_INFO")]
        public string? OrigemInfo { get; set; }

        [JsonProperty("TRIBUTO")]
        public string? Tributo { get; set; }

        [JsonProperty("NFPREPARADA")]
        public string? NfPreparada { get; set; }
    }

    /// <summary>
    /// Typed counterpart of InfoPgto: DTFG binds to DateTime and the three amounts bind to decimal,
    /// so the JSON values must be convertible. A missing key leaves DateTime.MinValue or 0 rather
    /// than null.
    /// </summary>
    public class SelectInfoPgto
    {
        [JsonProperty("TPINSCESTAB")]
        public string? TpInscEstab { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string? NrInscEstab { get; set; }

        [JsonProperty("NMRAZAOESTAB")]
        public string? NmRazaoEstab { get; set; }

        [JsonProperty("DTFG")]
        public DateTime DtFG { get; set; }

        [JsonProperty("VLRLIQ")]
        public decimal VlrLiq { get; set; }

        [JsonProperty("VLRBASEIR")]
        public decimal VlrBaseIr { get; set; }

        [JsonProperty("VLRIR")]
        public decimal VlrIr { get; set; }

        [JsonProperty("DESCR")]
        public string? Descr { get; set; }

        [JsonProperty("ID_INFOPGTO")]
        public string? Id_InfoPgto { get; set; }

        [JsonProperty("ORIGEM_INFO")]
        public string? OrigemInfo { get; set; }

        [JsonProperty("TRIBUTO")]
        public string? Tributo { get; set; }

        [JsonProperty("NFPREPARADA")]
        public string? NfPreparada { get; set; }
    }

    /// <summary>
    /// Innermost level of the tree, where VLRBASESUSPIR, VLRNIR and VLRDEPIR are kept as strings.
    /// </summary>
    public class InfoProcRet
    {
        [JsonProperty("TPPROCRET")]
        public string? TpProcRet { get; set; }

        [JsonProperty("NRPROCRET")]
        public string? NrProcRet { get; set; }

        [JsonProperty("CODSUSP")]
        public string? CodSusp { get; set; }

        [JsonProperty("VLRBASESUSPIR")]
        public string? VlrBaseSuspIr { get; set; }

        [JsonProperty("VLRNIR")]
        public string? VlrNIr { get; set; }

        [JsonProperty("VLRDEPIR")]
        public string? VlrDepIr { get; set; }
    }
}
