/*
 * Describes the nested return tree that each RetornoEvento deserializes into, reached from
 * FatEvtRetencoesFonteRequest.RetornoEventos. RetornoEvento offers four slots, EVTRET, EVTRETCONS,
 * EVTTOTAL and EVTTOTALCONTRIB, whose classes all share IDLOTE, IDEEVENTO, IDECONTRI,
 * IDERECRETORNO and INFORECEV and differ only in what follows. Those trailing blocks fan out into
 * InfoTotal with IdeEstab, InfoCrCnr, InfoTotalCr or InfoTotalContrib, which hold per-period
 * TOTAPUR lists and the RTOM, RPREST and RRECREPAD records. Several classes are embedded by more
 * than one parent, so changing one alters every shape that uses it. Every scalar declared here is
 * a string; nothing is parsed or computed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005
{
    /// <summary>
    /// Has the same keys and property types as EvtTotal; the two differ only by class name, so a
    /// change meant for both has to be made in both.
    /// </summary>
    public class EvtRet
    {
        [JsonProperty("IDLOTE")]
        public string IdLote { get; set; }

        [JsonProperty("IDEEVENTO")]
        public IdeEvento IdeEvento { get; set; }

        [JsonProperty("IDECONTRI")]
        public IdeContri IdeContri { get; set; }

        [JsonProperty("IDERECRETORNO")]
        public IdeRecRetorno IdeRecRetorno { get; set; }

        [JsonProperty("INFORECEV")]
        public InfoRecEv InfoRecEv { get; set; }

        [JsonProperty("INFOTOTAL")]
        public InfoTotal InfoTotal { get; set; }
    }

    /// <summary>
    /// Replaces INFOTOTAL with two blocks: INFOCRCNR, which carries its own NRRECARQBASE header,
    /// and INFOTOTALCR, which holds only TOTAPUR lists.
    /// </summary>
    public class EvtRetCons
    {
        [JsonProperty("IDLOTE")]
        public string IdLote { get; set; }

        [JsonProperty("IDEEVENTO")]
        public IdeEvento IdeEvento { get; set; }

        [JsonProperty("IDECONTRI")]
        public IdeContri IdeContri { get; set; }

        [JsonProperty("IDERECRETORNO")]
        public IdeRecRetorno IdeRecRetorno { get; set; }

        [JsonProperty("INFORECEV")]
        public InfoRecEv InfoRecEv { get; set; }

        [JsonProperty("INFOCRCNR")]
        public InfoCrCnr InfoCrCnr { get; set; }

        [JsonProperty("INFOTOTALCR")]
        public InfoTotalCr InfoTotalCr { get; set; }
    }

    /// <summary>
    /// Reuses InfoTotal, so its data reaches IdeEstab through the same INFOTOTAL then IDEESTAB path
    /// as EvtRet.
    /// </summary>
    public class EvtTotal
    {
        [JsonProperty("IDLOTE")]
        public string IdLote { get; set; }

        [JsonProperty("IDEEVENTO")]
        public IdeEvento IdeEvento { get; set; }

        [JsonProperty("IDECONTRI")]
        public IdeContri IdeContri { get; set; }

        [JsonProperty("IDERECRETORNO")]
        public IdeRecRetorno IdeRecRetorno { get; set; }

        [JsonProperty("INFORECEV")]
        public InfoRecEv InfoRecEv { get; set; }

        [JsonProperty("INFOTOTAL")]
        public InfoTotal InfoTotal { get; set; }
    }

    /// <summary>
    /// Its INFOTOTALCONTRIB block holds RTOM and RPREST as arrays, unlike IdeEstab, where the same
    /// keys hold single objects.
    /// </summary>
    public class EvtTotalContrib
    {
        [JsonProperty("IDLOTE")]
        public string IdLote { get; set; }

        [JsonProperty("IDEEVENTO")]
        public IdeEvento IdeEvento { get; set; }

        [JsonProperty("IDECONTRI")]
        public IdeContri IdeContri { get; set; }

        [JsonProperty("IDERECRETORNO")]
        public IdeRecRetorno IdeRecRetorno { get; set; }

        [JsonProperty("INFORECEV")]
        public InfoRecEv InfoRecEv { get; set; }

        [JsonProperty("INFOTOTALCONTRIB")]
        public InfoTotalContrib InfoTotalContrib { get; set; }
    }

    /// <summary>
    /// Embedded by all four event shapes; IdeEstab repeats the TPINSC and NRINSC keys one level
    /// deeper, so the enclosing object decides which pair a value belongs to.
    /// </summary>
    public class IdeContri
    {
        [JsonProperty("TPINSC")]
        public string TpInsc { get; set; }

        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }
    }

    /// <summary>
    /// Within these shapes it is reached only through InfoTotal.IdeEstab; it mixes identification
    /// strings with the five TOTAPUR lists and the RTOM, RPREST and RRECREPAD records.
    /// </summary>
    public class IdeEstab
    {
        [JsonProperty("TPINSC")]
        public string TpInsc { get; set; }

        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [JsonProperty("NRINSCBENEF")]
        public string NrInscBenef { get; set; }

        [JsonProperty("NMBENEF")]
        public string NmBenef { get; set; }

        [JsonProperty("IDEEVTADIC")]
        public string IdeEvtAdic { get; set; }

        [JsonProperty("TOTAPURMEN")]
        public List<TotApurMen> TotApurMen { get; set; }

        [JsonProperty("TOTAPURQUI")]
        public List<TotApurQui> TotApurQui { get; set; }

        [JsonProperty("TOTAPURDEC")]
        public List<TotApurDec> TotApurDec { get; set; }

        [JsonProperty("TOTAPURSEM")]
        public List<TotApurSem> TotApurSem { get; set; }
        
        [JsonProperty("TOTAPURDIA")]
        public List<TotApurDia> TotApurDia { get; set; }
        
        /// <summary>
        /// RTOM and RPREST are single objects at this level: a JSON array under either key makes
        /// Newtonsoft.Json throw, while InfoTotalContrib expects arrays under the same keys.
        /// </summary>
        [JsonProperty("RTOM")]
        public RTom RTom { get; set; }

        [JsonProperty("RPREST")]
        public RPrest RPrest { get;  set; }

        /// <summary>
        /// RRECREPAD is a list both here and in InfoTotalContrib, so the same JSON array shape
        /// works in either parent.
        /// </summary>
        [JsonProperty("RRECREPAD")]
        public List<RRecRepAd> RRecRepAd  { get; set; }
    }

    /// <summary>
    /// PERAPUR is held as text in whatever format the source sends; no period check happens here.
    /// </summary>
    public class IdeEvento
    {
        [JsonProperty("PERAPUR")]
        public string PerApur { get; set; }
    }

    /// <summary>
    /// Wraps IdeStatus under IDESTATUS, so a status code sits two levels below each event shape, as
    /// in IdeRecRetorno.IdeStatus.CdRetorno.
    /// </summary>
    public class IdeRecRetorno
    {
        [JsonProperty("IDESTATUS")]
        public IdeStatus IdeStatus { get; set; }
    }

    public class IdeStatus
    {
        [JsonProperty("CDRETORNO")]
        public string CdRetorno { get; set; }

        [JsonProperty("DESCRETORNO")]
        public string DescRetorno { get; set; }

        /// <summary>
        /// The property name is singular but the key is REGOCORRS, and the value is an array of
        /// RegOcorr items.
        /// </summary>
        [JsonProperty("REGOCORRS")]
        public List<RegOcorr> RegOcorr { get; set; }
    }

    /// <summary>
    /// Combines the header strings of InfoTotalContrib (NRRECARQBASE, INDEXISTINFO,
    /// IDENTESCRITDCTF) with the same five TOTAPUR lists that InfoTotalCr holds.
    /// </summary>
    public class InfoCrCnr
    {
        [JsonProperty("NRRECARQBASE")]
        public string NrRecArqBase { get; set; }

        [JsonProperty("INDEXISTINFO")]
        public string IndeExistInfo { get; set; }

        [JsonProperty("IDENTESCRITDCTF")]
        public string IdentEscritDctf { get; set; }

        [JsonProperty("TOTAPURMEN")]
        public List<TotApurMen> TotApurMen { get; set; }

        [JsonProperty("TOTAPURQUI")]
        public List<TotApurQui> TotApurQui { get; set; }

        [JsonProperty("TOTAPURDEC")]
        public List<TotApurDec> TotApurDec { get; set; }

        [JsonProperty("TOTAPURSEM")]
        public List<TotApurSem> TotApurSem { get; set; }

        [JsonProperty("TOTAPURDIA")]
        public List<TotApurDia> TotApurDia { get; set; }
    }

    /// <summary>
    /// Appears only as items of RTom.InfoCrTom; its three values, including VLRCRTOMSUSP, stay
    /// strings and are never summed or converted here.
    /// </summary>
    public class InfoCrTom
    {
        [JsonProperty("CRTOM")]
        public string CrTom { get; set; }

        [JsonProperty("VLRCRTOM")]
        public string VlrCrTom { get; set; }

        [JsonProperty("VLRCRTOMSUSP")]
        public string VlrCrTomSusp { get; set; }
    }

    /// <summary>
    /// Embedded by every event shape; DHRECEPCAO and DHPROCESS are plain text, and TPEV, IDEV and
    /// HASH are keys separate from the ID that RetornoEvento carries.
    /// </summary>
    public class InfoRecEv
    {
        [JsonProperty("NRPROTLOTE")]
        public string NrProtLote { get; set; }

        [JsonProperty("NRPROTENTR")]
        public string NrProtEntr { get; set; }

        [JsonProperty("DHRECEPCAO")]
        public string DhRecepcao { get; set; }

        [JsonProperty("DHPROCESS")]
        public string DhProcess { get; set; }

        [JsonProperty("TPEV")]
        public string TpEv { get; set; }

        [JsonProperty("IDEV")]
        public string IdEv { get; set; }

        [JsonProperty("HASH")]
        public string Hash { get; set; }
    }

    /// <summary>
    /// Embedded by both EvtRet and EvtTotal; its NRRECARQBASE sits beside IDEESTAB, whereas
    /// InfoTotalCr has no header string at all.
    /// </summary>
    public class InfoTotal
    {
        [JsonProperty("NRRECARQBASE")]
        public string NrRecArqBase { get; set; }

        [JsonProperty("IDEESTAB")]
        public IdeEstab IdeEstab { get; set; }
    }

    /// <summary>
    /// Holds the contributor-level records as lists, so one block can carry several RTOM, RPREST
    /// and RRECREPAD entries.
    /// </summary>
    public class InfoTotalContrib
    {
        [JsonProperty("NRRECARQBASE")]
        public string NrRecArqBase { get; set; }

        [JsonProperty("INDEXISTINFO")]
        public string IndeExistInfo { get; set; }

        [JsonProperty("IDENTESCRITDCTF")]
        public string IdentEscritDctf { get; set; }

        /// <summary>
        /// A list here but a single object in IdeEstab; JSON written for one parent does not
        /// deserialize into the other.
        /// </summary>
        [JsonProperty("RTOM")]
        public List<RTom> RTom { get; set; }

        [JsonProperty("RPREST")]
        public List<RPrest> RPrest { get; set; }

        [JsonProperty("RRECREPAD")]
        public List<RRecRepAd> RRecRepAd { get; set; }
    }

    /// <summary>
    /// Holds only the five TOTAPUR lists, each left null when its key is absent, so each list needs
    /// a null check before it is iterated.
    /// </summary>
    public class InfoTotalCr
    {
        [JsonProperty("TOTAPURMEN")]
        public List<TotApurMen> TotApurMen { get; set; }

        [JsonProperty("TOTAPURQUI")]
        public List<TotApurQui> TotApurQui { get; set; }

        [JsonProperty("TOTAPURDEC")]
        public List<TotApurDec> TotApurDec { get; set; }

        [JsonProperty("TOTAPURSEM")]
        public List<TotApurSem> TotApurSem { get; set; }

        [JsonProperty("TOTAPURDIA")]
        public List<TotApurDia> TotApurDia { get; set; }
    }

    /// <summary>
    /// Item type of IdeStatus.RegOcorr; its keys (TPOCORR, LOCALERROAVISO, CODRESP, DSCRESP) differ
    /// from those of Ocorrencia.
    /// </summary>
    public class RegOcorr
    {
        [JsonProperty("TPOCORR")]
        public string TpOcorr { get; set; }

        [JsonProperty("LOCALERROAVISO")]
        public string LocalErroAviso { get; set; }

        [JsonProperty("CODRESP")]
        public string CodResp { get; set; }

        [JsonProperty("DSCRESP")]
        public string DscResp { get; set; }
    }

    /// <summary>
    /// One RETORNOEVENTOS item: an ID, an EVTDUPL string and four event slots. Any slot whose key
    /// the JSON omits stays null, so callers tell the shapes apart by testing each slot for null.
    /// </summary>
    public class RetornoEvento
    {
        [JsonProperty("ID")]
        public string Id { get; set; }

        [JsonProperty("EVTDUPL")]
        public string EvtDupl { get; set; }

        [JsonProperty("EVTRETCONS")]
        public EvtRetCons EvtRetCons { get; set; }

        [JsonProperty("EVTRET")]
        public EvtRet EvtRet { get; set; }

        [JsonProperty("EVTTOTAL")]
        public EvtTotal EvtTotal { get; set; }

        [JsonProperty("EVTTOTALCONTRIB")]
        public EvtTotalContrib EvtTotalContrib { get; set; }
    }

    /// <summary>
    /// Seven strings with no nested lists; it is a single object inside IdeEstab and a list element
    /// inside InfoTotalContrib.
    /// </summary>
    public class RPrest
    {
        [JsonProperty("TPINSCTOMADOR")]
        public string TpInscTomador { get; set; }

        [JsonProperty("NRINSCTOMADOR")]
        public string NrInscTomador { get; set; }

        [JsonProperty("VLRTOTALBASERET")]
        public string VlrTotalBaseRet { get; set; }

        [JsonProperty("VLRTOTALRETPRINC")]
        public string VlrTotalRetPrinc { get; set; }

        [JsonProperty("VLRTOTALRETADIC")]
        public string VlrTotalRetAdic { get; set; }

        [JsonProperty("VLRTOTALNRETPRINC")]
        public string VlrTotalNRetPrinc { get; set; }

        [JsonProperty("VLRTOTALNRETADIC")]
        public string VlrTotalNRetAdic { get; set; }
    }

    /// <summary>
    /// Same five keys as DadosEventoRRecRepad in FatGravarRetornoEFDReinfRequest, which adds only
    /// NMEMPREXT, so data maps between them key for key.
    /// </summary>
    public class RRecRepAd
    {
        [JsonProperty("CNPJASSOCDESP")]
        public string CnpjAssocDesp { get; set; }

        [JsonProperty("VLRTOTALREP")]
        public string VlrTotalRep { get; set; }

        [JsonProperty("CRRECREPAD")]
        public string CrRecRepAd { get; set; }

        [JsonProperty("VLRCRRECREPAD")]
        public string VlrCrRecRepAd { get; set; }

        [JsonProperty("VLRCRRECREPADSUSP")]
        public string VlrCrRecRepAdSusp { get; set; }
    }

    /// <summary>
    /// Used as a single object in IdeEstab and as a list element in InfoTotalContrib;
    /// CNPJPRESTADOR, CNO and VLRTOTALBASERET are plain strings.
    /// </summary>
    public class RTom
    {
        [JsonProperty("CNPJPRESTADOR")]
        public string CnpjPrestador { get; set; }

        [JsonProperty("CNO")]
        public string Cno { get; set; }

        [JsonProperty("VLRTOTALBASERET")]
        public string VlrTotalBaseRet { get; set; }

        /// <summary>
        /// A list even when the enclosing RTom is a single object, so one RTom can carry several
        /// InfoCrTom rows.
        /// </summary>
        [JsonProperty("INFOCRTOM")]
        public List<InfoCrTom> InfoCrTom { get; set; }

    }
    /// <summary>
    /// Item type of each TOTAPURDEC list in IdeEstab, InfoCrCnr and InfoTotalCr; each amount comes
    /// in INF, CALC and DCTF variants, for both the plain and SUSP keys, all as strings.
    /// </summary>
    public class TotApurDec
    {
        [JsonProperty("PERAPURDEC")]
        public string PerApurDec { get; set; }

        [JsonProperty("CRDEC")]
        public string CrDec { get; set; }

        [JsonProperty("VLRCRDECINF")]
        public string VlrCrDecInf { get; set; }

        [JsonProperty("VLRCRDECCALC")]
        public string VlrCrDecCalc { get; set; }

        [JsonProperty("VLRCRDECDCTF")]
        public string VlrCrDecDctf { get; set; }

        [JsonProperty("VLRCRDECSUSPINF")]
        public string VlrCrDecSuspInf { get; set; }

        [JsonProperty("VLRCRDECSUSPCALC")]
        public string VlrCrDecSuspCalc { get; set; }

        [JsonProperty("VLRCRDECSUSPDCTF")]
        public string VlrCrDecSuspDctf { get; set; }

        [JsonProperty("NATREND")]
        public string NatRend { get; set; }

        [JsonProperty("VLRBASECRDEC")]
        public string VlrBaseCrDec { get; set; }

        [JsonProperty("VLRBASECRDECSUSP")]
        public string VlrBaseCrDecSusp { get; set; }

        /// <summary>
        /// A single nested object, not a list, under TOTAPURTRIBDEC.
        /// </summary>
        [JsonProperty("TOTAPURTRIBDEC")]
        public TotApurTribDec TotApurTribDec { get; set; }
    }
}
