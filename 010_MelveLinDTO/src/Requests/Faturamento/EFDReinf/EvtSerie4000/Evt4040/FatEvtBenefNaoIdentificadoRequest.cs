/*
 * Describes one event as a JSON tree for Newtonsoft.Json: the root holds header and establishment
 * strings and a list of IdeNat, each grouping InfoPgto entries under one NatRend, and each
 * InfoPgto may carry a list of InfoProcRet. Unlike the Evt4020 tree there is no IdeBenef object,
 * so payments hang directly off the NatRend groups. No type creates its lists, so absent keys
 * leave null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4040
{
    public class FatEvtBenefNaoIdentificadoRequest
    {
        [JsonProperty("ID")]
        public string Id { get; set; }

        [JsonProperty("INDRETIF")]
        public string IndRetif { get; set; }

        [JsonProperty("NRRECIBO")]
        public string NrRecibo { get; set; }

        [JsonProperty("PERAPUR")]
        public string PerApur { get; set; }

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

        [JsonProperty("TPINSCESTAB")]
        public string TpInscEstab { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string NrInscEstab { get; set; }

        [JsonProperty("NMRAZAOESTAB")]
        public string NmRazaoEstab { get; set; }

        /// <summary>
        /// Null when the key is absent; callers must check before iterating.
        /// </summary>
        [JsonProperty("IDENAT")]
        public List<IdeNat> Idenat { get; set; }

        [JsonProperty("IDEEVTADIC")]
        public string IdeEvtAdic { get; set; }
    }

    public class IdeNat
    {
        [JsonProperty("NATREND")]
        public string NatRend { get; set; }

        [JsonProperty("INFOPGTO")]
        public List<InfoPgto> InfoPgto { get; set; }
    }

    /// <summary>
    /// A separate type from Evt4020's InfoPgto despite the shared name; it carries VlrLiq,
    /// VlrBaseIr and VlrIr directly instead of a Retencoes object.
    /// </summary>
    public class InfoPgto
    {
        [JsonProperty("TPINSCESTAB")]
        public string TpInscEstab { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string NrInscEstab { get; set; }

        /// <summary>
        /// Non-nullable: an absent key leaves DateTime.MinValue and a JSON null fails
        /// deserialization.
        /// </summary>
        [JsonProperty("DTFG")]
        public DateTime DtFG { get; set; }

        [JsonProperty("VLRLIQ")]
        public string VlrLiq { get; set; }
        
        [JsonProperty("VLRBASEIR")]
        public string VlrBaseIr { get; set; }

        [JsonProperty("VLRIR")]
        public string VlrIr { get; set; }

        [JsonProperty("DESCR")]
        public string Descr { get; set; }

        [JsonProperty("INFOPROCRET")]
        public List<InfoProcRet> InfoProcRet { get; set; }

        [JsonProperty("DTESCRCONT")]
        public string DtEscrCont { get; set; }
    }

    /// <summary>
    /// Holds only the IR group of the Evt4020 InfoProcRet; the JSON keys match, so the IR fields of
    /// either shape read the same keys.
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
        public string VlrBaseSuspIr { get; set; }

        [JsonProperty("VLRNIR")]
        public string VlrNIr { get; set; }

        [JsonProperty("VLRDEPIR")]
        public string VlrDepIr { get; set; }
    }
}
