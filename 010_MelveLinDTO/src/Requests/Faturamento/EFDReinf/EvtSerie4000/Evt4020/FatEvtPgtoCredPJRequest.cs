/*
 * Describes one payment event as a tree that Newtonsoft.Json builds from, or writes to, upper-case
 * JSON keys. The root holds header and establishment strings and one IdeBenef, which holds a list
 * of IdePgto, each with a list of InfoPgto. Each InfoPgto carries one Retencoes and lists of
 * InfoProcRet, InfoProcJud (which nests DespProcJud and then IdeAdv) and InfoPgtoExt. No type
 * creates its lists or child objects, so any node absent from the JSON stays null and callers must
 * check before walking down. Amounts and codes are strings, so their text passes through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020
{
    #region REQUEST

    /// <summary>
    /// Root node; every member except IdeBenef is a flat string copied as given, with no parsing or
    /// checks.
    /// </summary>
    public class FatEvtPgtoCredPJRequest
    {
        [JsonProperty("ID")]
        public string Id { get; set; }

        [JsonProperty("INDRETIF")]
        public string IndRetif { get; set; }

        [JsonProperty("NRRECIBO")]
        public string NrRecibo { get; set; }

        [JsonProperty("PERAPUR")]
        public string PerApur { get; set; }

        [JsonProperty("PREPARADO")]
        public string Preparado { get; set; }

        [JsonProperty("TPAMB")]
        public string TpAmb { get; set; }

        [JsonProperty("PROCEMI")]
        public string ProcEmi { get; set; }

        [JsonProperty("VERPROC")]
        public string VerProc { get; set; }

        [JsonProperty("TPINSC")]
        public string TpInsc { get; set; }
        
        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [JsonProperty("NATJUR")]
        public string NatJur { get; set; }

        [JsonProperty("TPINSCESTAB")]
        public string TpInscEstab { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string NrInscEstab { get; set; }

        [JsonProperty("NMRAZAOESTAB")]
        public string NmRazaoEstab { get; set; }

        /// <summary>
        /// A single object, not a list, so one request carries one IdeBenef.
        /// </summary>
        [JsonProperty("IDEBENEF")]
        public IdeBenef IdeBenef { get; set; }
    }

    public class IdeBenef
    {
        [JsonProperty("CNPJBENEF")]
        public string CnpjBenef { get; set; }

        [JsonProperty("NMBENEF")]
        public string NmBenef { get; set; }

        [JsonProperty("ISENIMUN")]
        public string IsenImun { get; set; }

        /// <summary>
        /// Null when the JSON lacks this key; an empty array gives an empty list.
        /// </summary>
        [JsonProperty("IDEPGTO")]
        public List<IdePgto> IdePgto { get; set; }

        [JsonProperty("IDEEVTADIC")]
        public string IdeEvtAdic { get; set; }
    }

    /// <summary>
    /// Groups payments under one NatRend code; this Observ is separate from the one on each
    /// InfoPgto.
    /// </summary>
    public class IdePgto
    {
        [JsonProperty("NATREND")]
        public string NatRend { get; set; }

        [JsonProperty("OBSERV")]
        public string Observ { get; set; }

        [JsonProperty("INFOPGTO")]
        public List<InfoPgto> InfoPgto { get; set; }
    }

    /// <summary>
    /// Shares its name with the InfoPgto in the Evt4040 namespace but is a different type with more
    /// fields; a file importing both namespaces must qualify the name.
    /// </summary>
    public class InfoPgto
    {
        [JsonProperty("TPINSCESTAB")]
        public string TpInscEstab { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string NrInscEstab { get; set; }

        [JsonProperty("NRONFSE")]
        public string NroNfse { get; set; }

        [JsonProperty("ORIGEM_INFO")]
        public string OrigemInfo { get; set; }

        [JsonProperty("SERIENFSE")]
        public string SerieNfse { get; set; }

        [JsonProperty("SERVICONFSE")]
        public string ServicoNfse { get; set; }

        /// <summary>
        /// Non-nullable DateTime: an absent key leaves DateTime.MinValue, and a JSON null fails
        /// deserialization, while DtEscrCont below stays a plain string.
        /// </summary>
        [JsonProperty("DTNFSE")]
        public DateTime DtNfse { get; set; }

        /// <summary>
        /// Same rules as DtNfse; the JSON text must be a date Newtonsoft.Json can parse.
        /// </summary>
        [JsonProperty("DTFG")]
        public DateTime DtFG { get; set; }

        /// <summary>
        /// Kept as text, so "1.500,00" and "1500.00" both pass through untouched; any arithmetic
        /// must parse it first.
        /// </summary>
        [JsonProperty("VLRBRUTO")]
        public string VlrBruto { get; set; }

        [JsonProperty("INDFCISCP")]
        public string IndFciScp { get; set; }

        [JsonProperty("NRINSCFCISCP")]
        public string NrInscFciScp { get; set; }

        [JsonProperty("PERCSCP")]
        public string PercSCP { get; set; }

        [JsonProperty("INDJUD")]
        public string IndJud { get; set; }

        [JsonProperty("PAISRESIDEXT")]
        public string PaisResidExt { get; set; }

        /// <summary>
        /// One object per payment holding base and value pairs for IR, Agreg, CSLL, Cofins and PP;
        /// null if absent.
        /// </summary>
        [JsonProperty("RETENCOES")]
        public Retencoes Retencoes { get; set; }

        /// <summary>
        /// These three lists are independent; each may be null, empty or filled regardless of the
        /// others.
        /// </summary>
        [JsonProperty("INFOPROCRET")]
        public List<InfoProcRet> InfoProcRet { get; set; }

        [JsonProperty("INFOPROCJUD")]
        public List<InfoProcJud> InfoProcJud { get; set; }

        [JsonProperty("INFOPGTOEXT")]
        public List<InfoPgtoExt> InfoPgtoExt { get; set; }

        [JsonProperty("OBSERV")]
        public string Observ { get; set; }

        /// <summary>
        /// A string, unlike DtNfse and DtFG, so its format is whatever the caller sends.
        /// </summary>
        [JsonProperty("DTESCRCONT")]
        public string DtEscrCont { get; set; }
    }

    /// <summary>
    /// Each base field pairs with the value field after it, such as VlrBaseIR with VlrIR; both are
    /// strings, so nothing ties one to the other.
    /// </summary>
    public class Retencoes
    {
        [JsonProperty("VLRBASEIR")]
        public string VlrBaseIR { get; set; }

        [JsonProperty("VLRIR")]
        public string VlrIR { get; set; }

        [JsonProperty("VLRBASEAGREG")]
        public string VlrBaseAgreg { get; set; }

        [JsonProperty("VLRAGREG")]
        public string VlrAgreg { get; set; }

        [JsonProperty("VLRBASECSLL")]
        public string VlrBaseCSLL { get; set; }

        [JsonProperty("VLRCSLL")]
        public string VlrCSLL { get; set; }

        [JsonProperty("VLRBASECOFINS")]
        public string VlrBaseCofins { get; set; }

        [JsonProperty("VLRCOFINS")]
        public string VlrCofins { get; set; }

        [JsonProperty("VLRBASEPP")]
        public string VlrBasePP { get; set; }

        [JsonProperty("VLRPP")]
        public string VlrPP { get; set; }
    }
    /// <summary>
    /// After the three process fields come a base, an N and a Dep amount for each of IR, CSLL,
    /// Cofins and PP, twelve in all; the Evt4040 InfoProcRet keeps only the IR group.
    /// </summary>
    public class InfoProcRet
    {
        [JsonProperty("TPPROCRET")]
        public string TpProcRet { get; set; }

        [JsonProperty("NRPROCRET")]
        public string NrProcRet { get; set; }

        [JsonProperty("CODSUSP")]
        public string CodSusp { get; set; }

        [JsonProperty("VLRBASESUSPIR")]
        public string VlrBaseSuspIR { get; set; }

        [JsonProperty("VLRNIR")]
        public string VlrNIR { get; set; }

        [JsonProperty("VLRDEPIR")]
        public string VlrDepIR { get; set; }

        [JsonProperty("VLRBASESUSPCSLL")]
        public string VlrBaseSuspCSLL { get; set; }

        [JsonProperty("VLRNCSLL")]
        public string VlrNCSLL { get; set; }

        [JsonProperty("VLRDEPCSLL")]
        public string VlrDepCSLL { get; set; }

        [JsonProperty("VLRBASESUSPCOFINS")]
        public string VlrBaseSuspCofins { get; set; }

        [JsonProperty("VLRNCOFINS")]
        public string VlrNCofins { get; set; }

        [JsonProperty("VLRDEPCOFINS")]
        public string VlrDepCofins { get; set; }

        [JsonProperty("VLRBASESUSPPP")]
        public string VlrBaseSuspPP { get; set; }

        [JsonProperty("VLRNPP")]
        public string VlrNPP { get; set; }

        [JsonProperty("VLRDEPPP")]
        public string VlrDepPP { get; set; }
    }

    /// <summary>
    /// Holds one process number and a list of DespProcJud; CnpjOrigRecurso is a plain string with
    /// no format check.
    /// </summary>
    public class InfoProcJud
    {
        [JsonProperty("NRPROC")]
        public string NrProc { get; set; }

        [JsonProperty("INDORIGREC")]
        public string IndOrigRec { get; set; }

        [JsonProperty("CNPJORIGRECURSO")]
        public string CnpjOrigRecurso { get; set; }

        [JsonProperty("DESCR")]
        public string Descr { get; set; }

        [JsonProperty("DESPPROCJUD")]
        public List<DespProcJud> DespProcJud { get; set; }
    }

    /// <summary>
    /// Two amount strings plus a list of IdeAdv, which is null when the key is absent.
    /// </summary>
    public class DespProcJud
    {
        [JsonProperty("VLRDESPCUSTAS")]
        public string VlrDespCustas { get; set; }

        [JsonProperty("VLRDESPADVOGADOS")]
        public string VlrDespAdvogados { get; set; }

        [JsonProperty("IDEADV")]
        public List<IdeAdv> IdeAdv { get; set; }
    }

    #endregion
}
