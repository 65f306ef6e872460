/*
 * Maps one consulted record into classes that Newtonsoft.Json fills from upper-case keys. The path
 * runs root, then IdeBenef, then IdePgto, then InfoPgto, as in the Evt4010 classes, but the leaves
 * differ. Class names repeat those of the Evt4010 namespace while their members differ, so code
 * that imports both namespaces has to qualify each shared name. Each InfoPgto holds one Retencoes
 * object plus lists for process and foreign-payment data. All scalars are strings, and a missing
 * key leaves its property null, lists included.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020
{
    /// <summary>
    /// Root of the response. It uses the same header keys as the Evt4010 root, but the ID key binds
    /// to a property named Id here.
    /// </summary>
    public class FatConsultaPgtoCredPJResponse
    {
        [Newtonsoft.Json.JsonProperty("ID")]
        public string Id { get; set; }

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
        public string ProtocoloEnvio { get; set; }

        [Newtonsoft.Json.JsonProperty("IDEBENEF")]
        public IdeBenef IdeBenef { get; set; }
    }

    /// <summary>
    /// Binds CNPJBENEF where the Evt4010 class binds CPFBENEF. It has only the IDEPGTO list and no
    /// IdeDep or IdeOPSaude branches.
    /// </summary>
    public class IdeBenef
    {
        [Newtonsoft.Json.JsonProperty("CNPJBENEF")]
        public string CnpjBenef { get; set; }

        [Newtonsoft.Json.JsonProperty("NMBENEF")]
        public string NmBenef { get; set; }

        [Newtonsoft.Json.JsonProperty("ISENIMUN")]
        public string IsenImun { get; set; }

        [Newtonsoft.Json.JsonProperty("IDEPGTO")]
        public List<IdePgto> IdePgto { get; set; }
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
    /// Property casing differs from the Evt4010 class for the same keys, for example NroNfse
    /// against NroNFSe and DtFG against DtFg. Code that copies values between the two by property
    /// name must map each one explicitly.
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
        public string NroNfse { get; set; }

        [Newtonsoft.Json.JsonProperty("ORIGEM_INFO")]
        public string OrigemInfo { get; set; }

        [Newtonsoft.Json.JsonProperty("SERIENFSE")]
        public string SerieNfse { get; set; }

        [Newtonsoft.Json.JsonProperty("SERVICONFSE")]
        public string ServicoNfse { get; set; }

        [Newtonsoft.Json.JsonProperty("DTNFSE")]
        public string DtNfse { get; set; }

        [Newtonsoft.Json.JsonProperty("DTFG")]
        public string DtFG { get; set; }

        /// <summary>
        /// VLRBRUTO appears both here and inside Retencoes. The two are separate strings, and
        /// nothing keeps them equal.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("VLRBRUTO")]
        public string VlrBruto { get; set; }

        [Newtonsoft.Json.JsonProperty("INDFCISCP")]
        public string IndFciScp { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSCFCISCP")]
        public string NrInscFciScp { get; set; }

        [Newtonsoft.Json.JsonProperty("PERCSCP")]
        public string PercSCP { get; set; }

        [Newtonsoft.Json.JsonProperty("INDJUD")]
        public string IndJud { get; set; }

        [Newtonsoft.Json.JsonProperty("PAISRESIDEXT")]
        public string PaisResidExt { get; set; }

        [Newtonsoft.Json.JsonProperty("NFPREPARADA")]
        public string NfPreparada { get; set; }

        /// <summary>
        /// A single object rather than a list. An array under RETENCOES makes Newtonsoft.Json throw
        /// during deserialization, and a missing key leaves this property null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("RETENCOES")]
        public Retencoes Retencoes { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOPROCRET")]
        public List<InfoProcRet> InfoProcRet { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOPROCJUD")]
        public List<InfoProcJud> InfoProcJud { get; set; }

        [Newtonsoft.Json.JsonProperty("INFOPGTOEXT")]
        public List<InfoPgtoExt> InfoPgtoExt { get; set; }

        [Newtonsoft.Json.JsonProperty("TRIBUTO")]
        public string Tributo { get; set; }
    }

    /// <summary>
    /// VLRBRUTO comes first, followed by five base/value pairs named by the suffixes IR, Agreg,
    /// CSLL, Cofins and PP. Every value is text, and no arithmetic between a base and its value is
    /// done here.
    /// </summary>
    public class Retencoes
    {
        [Newtonsoft.Json.JsonProperty("VLRBRUTO")]
        public string VlrBruto { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASEIR")]
        public string VlrBaseIR { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRIR")]
        public string VlrIR { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASEAGREG")]
        public string VlrBaseAgreg { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRAGREG")]
        public string VlrAgreg { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASECSLL")]
        public string VlrBaseCSLL { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRCSLL")]
        public string VlrCSLL { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASECOFINS")]
        public string VlrBaseCofins { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRCOFINS")]
        public string VlrCofins { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASEPP")]
        public string VlrBasePP { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRPP")]
        public string VlrPP { get; set; }

        /// <summary>
        /// In this namespace ID_INFOPGTO sits in Retencoes, whereas the Evt4010 classes place it in
        /// InfoPgtoExt. It is plain text, not a reference to an InfoPgto object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ID_INFOPGTO")]
        public string IdInfoPgto { get; set; }
    }

    /// <summary>
    /// Holds four groups of three strings, one group for each of the suffixes IR, CSLL, Cofins and
    /// PP. Each group has a VLRBASESUSP key, a VLRN key and a VLRDEP key. A new group needs all
    /// three keys to keep the same pattern.
    /// </summary>
    public class InfoProcRet
    {
        [Newtonsoft.Json.JsonProperty("TPPROCRET")]
        public string TpProcRet { get; set; }

        [Newtonsoft.Json.JsonProperty("NRPROCRET")]
        public string NrProcRet { get; set; }

        [Newtonsoft.Json.JsonProperty("CODSUSP")]
        public string CodSusp { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASESUSPIR")]
        public string VlrBaseSuspIR { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRNIR")]
        public string VlrNIR { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEPIR")]
        public string VlrDepIR { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASESUSPCSLL")]
        public string VlrBaseSuspCSLL { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRNCSLL")]
        public string VlrNCSLL { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEPCSLL")]
        public string VlrDepCSLL { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASESUSPCOFINS")]
        public string VlrBaseSuspCofins { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRNCOFINS")]
        public string VlrNCofins { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEPCOFINS")]
        public string VlrDepCofins { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRBASESUSPPP")]
        public string VlrBaseSuspPP { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRNPP")]
        public string VlrNPP { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRDEPPP")]
        public string VlrDepPP { get; set; }
    }

    /// <summary>
    /// Same shape as the Evt4010 InfoProcJud, except that the description key is DESCR, read into
    /// Descr.
    /// </summary>
    public class InfoProcJud
    {
        [Newtonsoft.Json.JsonProperty("NRPROC")]
        public string NrProc { get; set; }

        [Newtonsoft.Json.JsonProperty("INDORIGREC")]
        public string IndOrigRec { get; set; }

        [Newtonsoft.Json.JsonProperty("CNPJORIGRECURSO")]
        public string CnpjOrigRecurso { get; set; }

        [Newtonsoft.Json.JsonProperty("DESCR")]
        public string Descr { get; set; }

        [Newtonsoft.Json.JsonProperty("DESPPROCJUD")]
        public List<DespProcJud> DespProcJud { get; set; }
    }

    /// <summary>
    /// Has the same keys as the Evt4010 class of the same name but is a separate type. An instance
    /// of one cannot be assigned to the other without copying each member.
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

    public class IdeAdv
    {
        [Newtonsoft.Json.JsonProperty("TPINSCADV")]
        public string TpInscAdv { get; set; }

        [Newtonsoft.Json.JsonProperty("NRINSCADV")]
        public string NrInscAdv { get; set; }

        [Newtonsoft.Json.JsonProperty("VLRADV")]
        public string VlrAdv { get; set; }
    }

    /// <summary>
    /// Compared with the Evt4010 class, this one adds RELFONTPG and has no ID_INFOPGTO. EndExt is a
    /// list, so a single entry can carry several addresses.
    /// </summary>
    public class InfoPgtoExt
    {
        [Newtonsoft.Json.JsonProperty("INDNIF")]
        public string IndNIF { get; set; }

        [Newtonsoft.Json.JsonProperty("NIFBENEF")]
        public string NifBenef { get; set; }

        [Newtonsoft.Json.JsonProperty("RELFONTPG")]
        public string RelFontPg { get; set; }

        [Newtonsoft.Json.JsonProperty("FRMTRIBUT")]
        public string FrmTribut { get; set; }

        [Newtonsoft.Json.JsonProperty("ENDEXT")]
        public List<EndExt> EndExt { get; set; }
    }

    /// <summary>
    /// Uses the same eight text keys as the Evt4010 EndExt but is a distinct type in this
    /// namespace, reached only through InfoPgtoExt.EndExt.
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
}
