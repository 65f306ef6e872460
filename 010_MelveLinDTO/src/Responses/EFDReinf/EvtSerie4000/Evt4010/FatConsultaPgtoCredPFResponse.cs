/*
 * Describes the JSON shape of one consulted record as a tree of plain classes that Newtonsoft.Json
 * fills by matching each upper-case key named in a JsonProperty attribute. The root carries flat
 * header strings and one IdeBenef object. From there, lists branch out to payments (IdePgto, then
 * InfoPgto), to IdeDep entries and to IdeOPSaude entries, and each InfoPgto holds further lists
 * for deductions, process data and foreign-payment details. Every scalar is a string, so amounts
 * and dates arrive as text and are neither parsed nor checked here. A key missing from the JSON
 * leaves its property null, and that includes every list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010
{
    /// <summary>
    /// Root of the deserialized response. IdeBenef is a single object rather than a list, so the
    /// JSON under IDEBENEF has to be an object; an array there makes Newtonsoft.Json throw during
    /// deserialization.
    /// </summary>
    public class FatConsultaPgtoCredPFResponse
    {
        /// <summary>
        /// Property and key are both named ID here, while the root class in the Evt4020 namespace
        /// names this property Id. Code that reads either root by property name has to allow for
        /// that difference.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ID")]
        public string ID { get; set; }

        [Newtonsoft.Json.JsonProperty("INDRETIF")]
        public string IndRetif { get; set; }

        [Newtonsoft.Json.JsonProperty("NRRECIBO")]
        public string NrRecibo { get; set; }

        [Newtonsoft.Json.JsonProperty("PERAPUR")]
        public string PerApur { get; set; }

        [Newtonsoft.Json.JsonProperty("TPAMB")]
        public string TpAmb { get; set; }

        [Newtonsoft.Json.JsonProperty("PROCEMI")]
        public string ProcEmi { get; set; }

        [Newtonsoft.Json.JsonProperty("VERPROC")]
        public string VerProc { get; set; }

        [Newtonsoft.Json.JsonProperty("TPINSC")]
        public string TpInsc { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [Newtonsoft.Json.JsonProperty("NATJUR")]
        public string NatJur { get; set; }

        [Newtonsoft.Json.JsonProperty("TPINSCESTAB")]
        public string TpInscEstab { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSCESTAB")]
        public string NrInscEstab { get; set; }

        [Newtonsoft.Json.JsonProperty("NMRAZAOESTAB")]
        public string NmRazaoEstab { get; set; }

        [Newtonsoft.Json.JsonProperty("STATUS")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonProperty("PROTOCOLOENVIO")]
        public string ProtocoloEnvio { get;set; }

        [Newtonsoft.Json.JsonProperty("IDEBENEF")]
        public IdeBenef IdeBenef { get; set; }
    }

    /// <summary>
    /// Second level of the tree. Its three lists do not reference one another: an IdeDep entry has
    /// no object link to any IdeOPSaude or InfoDependPL entry, so any pairing has to be done by
    /// comparing the text values the JSON carries.
    /// </summary>
    public class IdeBenef
    {
        [Newtonsoft.Json.JsonProperty("CPFBENEF")]
        public string CPFBenef { get; set; }

        [Newtonsoft.Json.JsonProperty("NMBENEF")]
        public string NmBenef { get; set; }

        /// <summary>
        /// This list is null when IDEDEP is absent and empty when IDEDEP is an empty array. Callers
        /// iterating this list, or any other list in the tree, must check for null first.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IDEDEP")]
        public List<IdeDep> IdeDep { get; set; }

        [Newtonsoft.Json.JsonProperty("IDEPGTO")]
        public List<IdePgto> IdePgto { get; set; }

        [Newtonsoft.Json.JsonProperty("IDEOPSAUDE")]
        public List<IdeOPSaude> IdeOPSaude { get; set; }
    }

    /// <summary>
    /// Element type shared by DetDed.BenefPen and DedSusp.BenefPen, both under the key BENEFPEN, so
    /// changing a member here changes both branches at once.
    /// </summary>
    public class BenefPen
    {
        [Newtonsoft.Json.JsonProperty("CPFDEP")]
        public string CPFDep { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEPEN")]
        public string VlrDepen { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEPENSUSP")]
        public string VlrDepenSusp { get; set; }
    }

    /// <summary>
    /// Reached from InfoPgto through InfoProcRet.DedSusp. It shares the INDTPDEDUCAO key with
    /// DetDed but keeps its value under VLRDEDSUSP.
    /// </summary>
    public class DedSusp
    {
        [Newtonsoft.Json.JsonProperty("INDTPDEDUCAO")]
        public string IndTpDeducao { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEDSUSP")]
        public string VlrDedSusp { get; set; }

        [Newtonsoft.Json.JsonProperty("BENEFPEN")]
        public List<BenefPen> BenefPen { get; set; }
    }

    /// <summary>
    /// Reached only through InfoProcJud.DespProcJud. It nests its own IdeAdv list, so one
    /// InfoProcJud entry can hold several of these entries, and each of them several IdeAdv items.
    /// </summary>
    public class DespProcJud
    {
        [Newtonsoft.Json.JsonProperty("VLRDESPCUSTAS")]
        public string VlrDespCustas { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDESPADVOGADOS")]
        public string VlrDespAdvogados { get; set; }

        [Newtonsoft.Json.JsonProperty("IDEADV")]
        public List<IdeAdv> IdeAdv { get; set; }
    }

    /// <summary>
    /// Hangs directly off InfoPgto.DetDed. Its value key is VLRDEDUCAO, not VLRDEDSUSP, so JSON
    /// shaped for DedSusp deserialized into this type leaves the value null, and the reverse does
    /// the same.
    /// </summary>
    public class DetDed
    {
        [Newtonsoft.Json.JsonProperty("INDTPDEDUCAO")]
        public string IndTpDeducao { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEDUCAO")]
        public string VlrDeducao { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOENTID")]
        public string InfoEntid { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSCPREVCOMP")]
        public string NrInscPrevComp { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRPATROCFUNP")]
        public string VlrPatrocFUNP { get; set; }

        [Newtonsoft.Json.JsonProperty("BENEFPEN")]
        public List<BenefPen> BenefPen { get; set; }
    }

    /// <summary>
    /// Address block used as the elements of InfoPgtoExt.EndExt. Every part, including the number
    /// and postal code, is stored as the text received, and no format is enforced.
    /// </summary>
    public class EndExt
    {
        [Newtonsoft.Json.JsonProperty("DSCLOGRAD")]
        public string DscLograd { get; set; }

        [Newtonsoft.Json.JsonProperty("NRLOGRAD")]
        public string NrLograd { get; set; }

        [Newtonsoft.Json.JsonProperty("COMPLEM")]
        public string Complem { get; set; }

        [Newtonsoft.Json.JsonProperty("BAIRRO")]
        public string Bairro { get; set; }

        [Newtonsoft.Json.JsonProperty("CIDADE")]
        public string Cidade { get; set; }

        [Newtonsoft.Json.JsonProperty("ESTADO")]
        public string Estado { get; set; }

        [Newtonsoft.Json.JsonProperty("CODPOSTAL")]
        public string CodPostal { get; set; }

        [Newtonsoft.Json.JsonProperty("TELEF")]
        public string Telef { get; set; }
    }

    public class IdeAdv
    {
        [Newtonsoft.Json.JsonProperty("TPINSCADV")]
        public string TpInscAdv { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSCADV")]
        public string NrInscAdv { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRADV")]
        public string VlrAdv { get; set; }
    }

    public class IdeDep
    {
        [Newtonsoft.Json.JsonProperty("CPFDEP")]
        public string CPFDep { get; set; }

        [Newtonsoft.Json.JsonProperty("RELDEP")]
        public string RelDep { get; set; }

        [Newtonsoft.Json.JsonProperty("DESCRDEP")]
        public string DescrDep { get; set; }
    }

    /// <summary>
    /// Each entry holds two lists. InfoReemb sits directly under INFOREEMB, and each InfoDependPL
    /// entry holds an InfoReemb list of its own, so the same element type appears at two depths of
    /// the tree.
    /// </summary>
    public class IdeOPSaude
    {
        [Newtonsoft.Json.JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [Newtonsoft.Json.JsonProperty("REGANS")]
        public string RegANS { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRSAUDE")]
        public string VlrSaude { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOREEMB")]
        public List<InfoReemb> InfoReemb { get; set; }

        [Newtonsoft.Json.JsonProperty("INFODEPENDPL")]
        public List<InfoDependPL> InfoDependPL { get; set; }
    }

    public class IdePgto
    {
        [Newtonsoft.Json.JsonProperty("NATREND")]
        public string NatRend { get; set; }

        [Newtonsoft.Json.JsonProperty("OBSERV")]
        public string Observ { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOPGTO")]
        public List<InfoPgto> InfoPgto { get; set; }
    }

    /// <summary>
    /// Per-dependant entry under IdeOPSaude. Its CpfDep property is cased differently from CPFDep
    /// in IdeDep and BenefPen, although all three bind the key CPFDEP.
    /// </summary>
    public class InfoDependPL
    {
        [Newtonsoft.Json.JsonProperty("CPFDEP")]
        public string CpfDep { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRSAUDE")]
        public string VlrSaude { get; set; }

        /// <summary>
        /// The JSON key is INFOREEMBDEP, while the property and element type are named InfoReemb.
        /// Serializing writes INFOREEMBDEP, and incoming JSON that uses INFOREEMB at this level
        /// leaves the list null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("INFOREEMBDEP")]
        public List<InfoReemb> InfoReemb { get; set; }
    }

    /// <summary>
    /// Widest node of the tree. It has establishment, invoice and date fields as text, six lists,
    /// and a trailing Tributo string. Dates such as DTFG and DTNFSE are strings, so a malformed
    /// date passes through deserialization unchanged.
    /// </summary>
    public class InfoPgto
    {
        [Newtonsoft.Json.JsonProperty("TPINSCESTAB")]
        public string TpInscEstab { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSCESTAB")]
        public string NrInscEstab { get; set; }

        [Newtonsoft.Json.JsonProperty("NMRAZAOESTAB")]
        public string NmRazaoEstab { get; set; }

        [Newtonsoft.Json.JsonProperty("NRONFSE")]
        public string NroNFSe { get; set; }

        /// <summary>
        /// ORIGEM_INFO is the only key in this class that contains an underscore. Only the
        /// attribute binds it, because the property name OrigemInfo would not match that key even
        /// with case ignored.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ORIGEM_INFO")]
        public string OrigemInfo { get; set; }

        [Newtonsoft.Json.JsonProperty("SERIENFSE")]
        public string SerieNFSe { get; set; }

        [Newtonsoft.Json.JsonProperty("SERVICONFSE")]
        public string ServicoNFSe { get; set; }

        [Newtonsoft.Json.JsonProperty("DTNFSE")]
        public string DtNFSe { get; set; }

        [Newtonsoft.Json.JsonProperty("DTFG")]
        public string DtFg { get; set; }

        [Newtonsoft.Json.JsonProperty("COMPFP")]
        public string CompFp { get; set; }

        [Newtonsoft.Json.JsonProperty("INDDECTERC")]
        public string IndDecTerc { get; set; }

        /// <summary>
        /// VLRRENDBRUTO, VLRRENDTRIB and VLRIR are independent strings. No relation between them is
        /// checked or computed here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("VLRRENDBRUTO")]
        public string VlrRendBruto { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRRENDTRIB")]
        public string VlrRendTrib { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRIR")]
        public string VlrIR { get; set; }

        [Newtonsoft.Json.JsonProperty("INDRRA")]
        public string IndRRA { get; set; }

        [Newtonsoft.Json.JsonProperty("INDFCISCP")]
        public string IndFciScp { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSCFCISCP")]
        public string NrInscFciScp { get; set; }

        [Newtonsoft.Json.JsonProperty("PERCSCP")]
        public string PercScp { get; set; }

        [Newtonsoft.Json.JsonProperty("INDJUD")]
        public string IndJud { get; set; }

        [Newtonsoft.Json.JsonProperty("PAISRESIDEXT")]
        public string PaisResidExt { get; set; }

        [Newtonsoft.Json.JsonProperty("NFPREPARADA")]
        public string NfPreparada { get; set; }

        [Newtonsoft.Json.JsonProperty("DETDED")]
        public List<DetDed> DetDed { get; set; }

        [Newtonsoft.Json.JsonProperty("RENDISENTO")]
        public List<RendIsento> RendIsento { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOPROCRET")]
        public List<InfoProcRet> InfoProcRet { get; set; }

        [Newtonsoft.Json.JsonProperty("INFORRA")]
        public List<InfoRRA> InfoRRA { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOPROCJUD")]
        public List<InfoProcJud> InfoProcJud { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOPGTOEXT")]
        public List<InfoPgtoExt> InfoPgtoExt { get; set; }

        [Newtonsoft.Json.JsonProperty("TRIBUTO")]
        public string Tributo { get; set; }
    }

    /// <summary>
    /// Unlike the Evt4020 class of the same name, this class carries ID_INFOPGTO as plain text. It
    /// holds no object reference to an InfoPgto, so any link has to be resolved by the caller.
    /// </summary>
    public class InfoPgtoExt
    {
        [Newtonsoft.Json.JsonProperty("INDNIF")]
        public string IndNIF { get; set; }

        [Newtonsoft.Json.JsonProperty("NIFBENEF")]
        public string NIFBenef { get; set; }

        [Newtonsoft.Json.JsonProperty("FRMTRIBUT")]
        public string FrmTribut { get; set; }

        [Newtonsoft.Json.JsonProperty("ENDEXT")]
        public List<EndExt> EndExt { get; set; }

        [Newtonsoft.Json.JsonProperty("ID_INFOPGTO")]
        public string IdInfoPgto { get; set; }
    }

    /// <summary>
    /// The description key here is DESC, while the Evt4020 class reads DESCR into Descr. The two
    /// classes therefore cannot read the same JSON without losing that field.
    /// </summary>
    public class InfoProcJud
    {
        [Newtonsoft.Json.JsonProperty("NRPROC")]
        public string NrProc { get; set; }

        [Newtonsoft.Json.JsonProperty("INDORIGREC")]
        public string IndOrigRec { get; set; }

        [Newtonsoft.Json.JsonProperty("CNPJORIGRECURSO")]
        public string CnpjOrigRecurso { get; set; }

        [Newtonsoft.Json.JsonProperty("DESC")]
        public string Desc { get; set; }

        [Newtonsoft.Json.JsonProperty("DESPPROCJUD")]
        public List<DespProcJud> DespProcJud { get; set; }
    }

    /// <summary>
    /// Process-level values, each held as text, with a DedSusp list beneath. It sits under
    /// InfoPgto.InfoProcRet.
    /// </summary>
    public class InfoProcRet
    {
        [Newtonsoft.Json.JsonProperty("TPPROCRET")]
        public string TpProcRet { get; set; }

        [Newtonsoft.Json.JsonProperty("NRPROCRET")]
        public string NrProcRet { get; set; }

        [Newtonsoft.Json.JsonProperty("CODSUSP")]
        public string CodSusp { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRNRETIDO")]
        public string VlrNRetido { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEPJUD")]
        public string VlrDepJud { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRCMPANOCAL")]
        public string VlrCmpAnoCal { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRCMPANOANT")]
        public string VlrCmpAnoAnt { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRRENDSUSP")]
        public string VlrRendSusp { get; set; }

        [Newtonsoft.Json.JsonProperty("DEDSUSP")]
        public List<DedSusp> DedSusp { get; set; }
    }
}
