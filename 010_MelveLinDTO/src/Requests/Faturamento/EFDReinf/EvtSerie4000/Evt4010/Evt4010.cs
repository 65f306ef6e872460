/*
 * Models the JSON for the EFD-Reinf 4010 event. FatConsultaPgtoCredPFRequest carries a period and
 * selection lists, and FatEvtPgtoCredPFRequest is the root of one event. The event nests as
 * IdeBenef, then IdePgto, then InfoPgto, which fans out into deduction, exempt-income, retention,
 * RRA, judicial and foreign-payment lists, while IdeOPSaude hangs off IdeBenef with its
 * reimbursement lists. Several leaf types are reused under more than one parent, so a change to
 * one reaches every parent. The JsonProperty names, not the C# names, decide the keys, and most
 * values are text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010
{
    public class FatConsultaPgtoCredPFRequest
    {

        [JsonProperty("EMPRESAS")]
        public List<Empresa> Empresas { get; set; }

        /// <summary>
        /// DataInicial and DataFinal are strings, so their format is whatever the sender writes;
        /// nothing here parses or checks them.
        /// </summary>
        [JsonProperty("DATAINICIAL")]
        public string DataInicial { get; set; }

        [JsonProperty("DATAFINAL")]
        public string DataFinal { get; set; }

        [JsonProperty("ID")]
        public string Id { get; set; }

        [JsonProperty("Transacao")]
        public List<Transacao> Transacao { get; set; }

        [JsonProperty("Modelo")]
        public List<Modelo> Modelo { get; set; }
    }

    /// <summary>
    /// This is the root of one event: flat header strings plus a single IdeBenef object that holds
    /// all payment detail.
    /// </summary>
    public class FatEvtPgtoCredPFRequest
    {
        [JsonProperty("ID")]
        public string ID { get; set; }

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
        /// IdeBenef is a single object, not a list, so each request carries one beneficiary.
        /// </summary>
        [JsonProperty("IDEBENEF")]
        public IdeBenef IdeBenef { get; set; }
    }

    /// <summary>
    /// Dependants, payments and the IdeOPSaude data are each lists, so any of them may be null,
    /// empty or hold several entries.
    /// </summary>
    public class IdeBenef
    {
        [JsonProperty("CPFBENEF")]
        public string CPFBenef { get; set; }

        [JsonProperty("NMBENEF")]
        public string NmBenef { get; set; }

        [JsonProperty("IDEDEP")]
        public List<IdeDep> IdeDep { get; set; }

        [JsonProperty("IDEPGTO")]
        public List<IdePgto> IdePgto { get; set; }

        [JsonProperty("IDEOPSAUDE")]
        public List<IdeOPSaude> IdeOPSaude { get; set; }

        /// <summary>
        /// IdeEvtAdic is a single string, unlike its list siblings.
        /// </summary>
        [JsonProperty("IDEEVTADIC")]
        public string IdeEvtAdic { get; set; }
    }

    /// <summary>
    /// BenefPen is shared by DedSusp and DetDed, so a key change here alters both deduction paths.
    /// </summary>
    public class BenefPen
    {
        [JsonProperty("CPFDEP")]
        public string CPFDep { get; set; }

        /// <summary>
        /// Amounts such as VlrDepen are strings, so they are written exactly as given, with no
        /// numeric rounding or decimal-separator conversion.
        /// </summary>
        [JsonProperty("VLRDEPEN")]
        public string VlrDepen { get; set; }

        [JsonProperty("VLRDEPENSUSP")]
        public string VlrDepenSusp { get; set; }
    }

    /// <summary>
    /// DedSusp is reached only through InfoProcRet.DedSusp and holds a deduction type, a value and
    /// a BenefPen list.
    /// </summary>
    public class DedSusp
    {
        [JsonProperty("INDTPDEDUCAO")]
        public string IndTpDeducao { get; set; }

        [JsonProperty("VLRDEDSUSP")]
        public string VlrDedSusp { get; set; }

        [JsonProperty("BENEFPEN")]
        public List<BenefPen> BenefPen { get; set; }
    }

    /// <summary>
    /// DespProcJud is shared by InfoRRA and InfoProcJud and holds the IdeAdv list for each of them.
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

    /// <summary>
    /// DetDed is reached through InfoPgto.DetDed; it adds the entity, registration and FUNP fields
    /// that DedSusp lacks, but shares BenefPen with it.
    /// </summary>
    public class DetDed
    {
        [JsonProperty("INDTPDEDUCAO")]
        public string IndTpDeducao { get; set; }

        [JsonProperty("VLRDEDUCAO")]
        public string VlrDeducao { get; set; }

        [JsonProperty("INFOENTID")]
        public string InfoEntid { get; set; }

        [JsonProperty("NRINSCPREVCOMP")]
        public string NrInscPrevComp { get; set; }

        [JsonProperty("VLRPATROCFUNP")]
        public string VlrPatrocFUNP { get; set; }

        [JsonProperty("BENEFPEN")]
        public List<BenefPen> BenefPen { get; set; }
    }

    /// <summary>
    /// EndExt is the address under InfoPgtoExt; Evt4020 declares a class with the same name and
    /// keys in its own namespace.
    /// </summary>
    public class EndExt
    {
        [JsonProperty("DSCLOGRAD")]
        public string DscLograd { get; set; }

        [JsonProperty("NRLOGRAD")]
        public string NrLograd { get; set; }

        [JsonProperty("COMPLEM")]
        public string Complem { get; set; }

        [JsonProperty("BAIRRO")]
        public string Bairro { get; set; }

        [JsonProperty("CIDADE")]
        public string Cidade { get; set; }

        [JsonProperty("ESTADO")]
        public string Estado { get; set; }

        [JsonProperty("CODPOSTAL")]
        public string CodPostal { get; set; }

        [JsonProperty("TELEF")]
        public string Telef { get; set; }
    }

    /// <summary>
    /// IdeAdv is reached only through DespProcJud, which both InfoRRA and InfoProcJud use.
    /// </summary>
    public class IdeAdv
    {
        [JsonProperty("TPINSCADV")]
        public string TpInscAdv { get; set; }

        [JsonProperty("NRINSCADV")]
        public string NrInscAdv { get; set; }

        [JsonProperty("VLRADV")]
        public string VlrAdv { get; set; }
    }

    /// <summary>
    /// IdeDep is listed directly under IdeBenef, separate from the CPFDEP entries inside BenefPen
    /// and InfoDependPL.
    /// </summary>
    public class IdeDep
    {
        [JsonProperty("CPFDEP")]
        public string CPFDep { get; set; }

        [JsonProperty("RELDEP")]
        public string RelDep { get; set; }

        [JsonProperty("DESCRDEP")]
        public string DescrDep { get; set; }
    }

    /// <summary>
    /// IdeOPSaude is listed under IdeBenef; its InfoReemb type is reused by InfoDependPL one level
    /// down.
    /// </summary>
    public class IdeOPSaude
    {
        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [JsonProperty("REGANS")]
        public string RegANS { get; set; }

        [JsonProperty("VLRSAUDE")]
        public string VlrSaude { get; set; }

        [JsonProperty("INFOREEMB")]
        public List<InfoReemb> InfoReemb { get; set; }

        [JsonProperty("INFODEPENDPL")]
        public List<InfoDependPL> InfoDependPL { get; set; }
    }

    /// <summary>
    /// IdePgto groups InfoPgto entries under one NatRend and Observ; each InfoPgto also has its own
    /// Observ.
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

    public class InfoDependPL
    {
        [JsonProperty("CPFDEP")]
        public string CpfDep { get; set; }

        [JsonProperty("VLRSAUDE")]
        public string VlrSaude { get; set; }

        /// <summary>
        /// The key is INFOREEMBDEP although the property is InfoReemb, so renaming the property
        /// leaves the JSON unchanged, while editing the attribute changes what is read and written.
        /// </summary>
        [JsonProperty("INFOREEMBDEP")]
        public List<InfoReemb> InfoReemb { get; set; }
    }

    /// <summary>
    /// InfoPgto is the widest node: header strings plus six child lists, and any absent list stays
    /// null after deserialization.
    /// </summary>
    public class InfoPgto
    {
        [JsonProperty("TPINSCESTAB")]
        public string TpInscEstab { get; set; }

        [JsonProperty("NRINSCESTAB")]
        public string NrInscEstab { get; set; }

        [JsonProperty("NMRAZAOESTAB")]
        public string NmRazaoEstab { get; set; }

        [JsonProperty("NRONFSE")]
        public string NroNFSe { get; set; }

        /// <summary>
        /// This key keeps its underscore, unlike the other keys, so the JSON must use ORIGEM_INFO.
        /// </summary>
        [JsonProperty("ORIGEM_INFO")]
        public string OrigemInfo { get; set; }

        [JsonProperty("SERIENFSE")]
        public string SerieNFSe { get; set; }

        [JsonProperty("SERVICONFSE")]
        public string ServicoNFSe { get; set; }

        /// <summary>
        /// DtNFSe and DtFg are non-nullable DateTime. An absent key leaves DateTime.MinValue, which
        /// is written back as 0001-01-01T00:00:00, and an explicit JSON null fails deserialization.
        /// DtEscrCont below is a string instead.
        /// </summary>
        [JsonProperty("DTNFSE")]
        public DateTime DtNFSe { get; set; }

        [JsonProperty("DTFG")]
        public DateTime DtFg { get; set; }

        [JsonProperty("COMPFP")]
        public string CompFp { get; set; }

        [JsonProperty("INDDECTERC")]
        public string IndDecTerc { get; set; }

        [JsonProperty("VLRRENDBRUTO")]
        public string VlrRendBruto { get; set; }

        [JsonProperty("VLRRENDTRIB")]
        public string VlrRendTrib { get; set; }

        [JsonProperty("VLRIR")]
        public string VlrIR { get; set; }

        [JsonProperty("INDRRA")]
        public string IndRRA { get; set; }

        [JsonProperty("INDFCISCP")]
        public string IndFciScp { get; set; }

        [JsonProperty("NRINSCFCISCP")]
        public string NrInscFciScp { get; set; }

        [JsonProperty("PERCSCP")]
        public string PercScp { get; set; }

        [JsonProperty("INDJUD")]
        public string IndJud { get; set; }

        [JsonProperty("PAISRESIDEXT")]
        public string PaisResidExt { get; set; }

        [JsonProperty("DETDED")]
        public List<DetDed> DetDed { get; set; }

        [JsonProperty("RENDISENTO")]
        public List<RendIsento> RendIsento { get; set; }

        [JsonProperty("INFOPROCRET")]
        public List<InfoProcRet> InfoProcRet { get; set; }

        [JsonProperty("INFORRA")]
        public List<InfoRRA> InfoRRA { get; set; }

        [JsonProperty("INFOPROCJUD")]
        public List<InfoProcJud> InfoProcJud { get; set; }

        [JsonProperty("INFOPGTOEXT")]
        public List<InfoPgtoExt> InfoPgtoExt { get; set; }

        [JsonProperty("OBSERV")]
        public string Observ { get; set; }

        [JsonProperty("DTESCRCONT")]
        public string DtEscrCont { get; set; }
    }

    /// <summary>
    /// InfoPgtoExt holds foreign-payment data with its EndExt list; the Evt4020 version adds
    /// RELFONTPG.
    /// </summary>
    public class InfoPgtoExt
    {
        [JsonProperty("INDNIF")]
        public string IndNIF { get; set; }

        [JsonProperty("NIFBENEF")]
        public string NIFBenef { get; set; }

        [JsonProperty("FRMTRIBUT")]
        public string FrmTribut { get; set; }

        [JsonProperty("ENDEXT")]
        public List<EndExt> EndExt { get; set; }
    }

    public class InfoProcJud
    {
        [JsonProperty("NRPROC")]
        public string NrProc { get; set; }

        [JsonProperty("INDORIGREC")]
        public string IndOrigRec { get; set; }

        [JsonProperty("CNPJORIGRECURSO")]
        public string CnpjOrigRecurso { get; set; }

        /// <summary>
        /// Descr reads and writes the DESC key, so the C# name does not match the JSON key.
        /// </summary>
        [JsonProperty("DESC")]
        public string Descr { get; set; }

        [JsonProperty("DESPPROCJUD")]
        public List<DespProcJud> DespProcJud { get; set; }
    }

    /// <summary>
    /// InfoProcRet holds the retention-process values and the DedSusp list, which nests BenefPen
    /// three levels below InfoPgto.
    /// </summary>
    public class InfoProcRet
    {
        [JsonProperty("TPPROCRET")]
        public string TpProcRet { get; set; }

        [JsonProperty("NRPROCRET")]
        public string NrProcRet { get; set; }

        [JsonProperty("CODSUSP")]
        public string CodSusp { get; set; }

        [JsonProperty("VLRNRETIDO")]
        public string VlrNRetido { get; set; }

        [JsonProperty("VLRDEPJUD")]
        public string VlrDepJud { get; set; }

        [JsonProperty("VLRCMPANOCAL")]
        public string VlrCmpAnoCal { get; set; }

        [JsonProperty("VLRCMPANOANT")]
        public string VlrCmpAnoAnt { get; set; }

        [JsonProperty("VLRRENDSUSP")]
        public string VlrRendSusp { get; set; }

        [JsonProperty("DEDSUSP")]
        public List<DedSusp> DedSusp { get; set; }
    }

    /// <summary>
    /// InfoReemb is used both by IdeOPSaude.InfoReemb and by InfoDependPL under the INFOREEMBDEP
    /// key.
    /// </summary>
    public class InfoReemb
    {
        [JsonProperty("TPINSC")]
        public string TpInsc { get; set; }

        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [JsonProperty("VLRREEMB")]
        public string VlrReemb { get; set; }

        [JsonProperty("VLRREEMBANT")]
        public string VlrReembAnt { get; set; }
    }

    /// <summary>
    /// InfoRRA shares IndOrigRec, CnpjOrigRecurso and DespProcJud with InfoProcJud; QtdMesesRRA is
    /// a string, so a month count is not checked as a number.
    /// </summary>
    public class InfoRRA
    {
        [JsonProperty("TPPROCRRA")]
        public string TpProcRRA { get; set; }

        [JsonProperty("NRPROCRRA")]
        public string NrProcRRA { get; set; }

        [JsonProperty("INDORIGREC")]
        public string IndOrigRec { get; set; }

        [JsonProperty("DESCRRA")]
        public string DescRRA { get; set; }

        [JsonProperty("QTDMESESRRA")]
        public string QtdMesesRRA { get; set; }

        [JsonProperty("CNPJORIGRECURSO")]
        public string CnpjOrigRecurso { get; set; }

        [JsonProperty("DESPPROCJUD")]
        public List<DespProcJud> DespProcJud { get; set; }
    }

    public class RendIsento
    {
        [JsonProperty("TPISENCAO")]
        public string TpIsencao { get; set; }

        [JsonProperty("VLRISENTO")]
        public string VlrIsento { get; set; }

        [JsonProperty("DESCRENDIMENTO")]
        public string DescRendimento { get; set; }

        /// <summary>
        /// DtLaudo is a string, not a DateTime, unlike DtNFSe and DtFg in InfoPgto.
        /// </summary>
        [JsonProperty("DTLAUDO")]
        public string DtLaudo { get; set; }
    }
}
