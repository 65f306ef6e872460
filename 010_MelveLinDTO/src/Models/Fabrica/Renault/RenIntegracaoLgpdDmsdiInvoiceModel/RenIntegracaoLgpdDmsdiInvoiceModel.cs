/*
 * Defines plain data classes that Newtonsoft.Json maps to and from an invoice JSON payload. Each
 * property carries a JsonProperty attribute naming its JSON key, so a C# name can change without
 * changing the wire format. Invoice nests InfInv, which in turn nests Ide, InfAdd, Pay,
 * Prod-bearing items and other sections, while InvoiceProt wraps InfProt on its own. No class has
 * behaviour or validation, so every value arrives as whatever the JSON held, mostly as text.
 * Reference properties start as null despite the null! initializer, so readers must check for null
 * whenever a key may be absent.
 */
using System;
using System.Collections.Generic;
#pragma warning disable
#nullable enable
namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    /// <summary>
    /// Four of its properties, VBc, VBcFcp, VFcp and VIcmsUnburd, are typed object rather than
    /// string. Newtonsoft.Json stores what it reads there by token type: a JSON integer as a long,
    /// a decimal number as a double by default, a string as a string, and a nested object or array
    /// as a JObject or JArray. Code reading these members must test the runtime type before
    /// converting.
    /// </summary>
    public class Icms20
    {
        /// <summary>
        /// On reading, Newtonsoft.Json matches each key exactly first and, failing that, ignoring
        /// case. On writing, it emits the attribute text exactly, so changing an attribute's casing
        /// changes the output JSON even though input parsing still works.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBc")]
        public string ModBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("motUnburdIcms")]
        public string MotUnburdIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pFcp")]
        public string PFcp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcms")]
        public string PIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pRedBc")]
        public string PRedBc { get; set; } = null!;

        /// <summary>
        /// A missing or null key leaves this null. A value such as 100.5 is held as a double, not
        /// as text, unlike the string-typed VIcms below.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("vBc")]
        public object VBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcFcp")]
        public object VBcFcp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFcp")]
        public object VFcp { get; set; } = null!;

        /// <summary>
        /// Typed string while several siblings are object. A JSON number such as 18 read into this
        /// property is stored as its text, so arithmetic needs an explicit parse with a chosen
        /// culture.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("vIcms")]
        public string VIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsUnburd")]
        public object VIcmsUnburd { get; set; } = null!;
    }

    /// <summary>
    /// Every member is a string, unlike Icms20, which has object-typed members, so every numeric
    /// value must be parsed from text by the caller.
    /// </summary>
    public class Icms30
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBcSt")]
        public string ModBcSt { get; set; } = null!;

        /// <summary>
        /// The key is spelled motDesicms here and motDesIcms in Icms90. Reading accepts either
        /// casing through the case-insensitive fallback, but writing keeps each class's own
        /// spelling.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("motDesicms")]
        public string MotDesicms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pFcpST")]
        public string PFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcmsST")]
        public string PIcmsST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pMVAST")]
        public string PMVAST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcFcpST")]
        public string VBcFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcSt")]
        public string VBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFcpST")]
        public string VFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsDeson")]
        public string VIcmsDeson { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsST")]
        public string VIcmsST { get; set; } = null!;
    }

    /// <summary>
    /// The smallest of the Icms classes, with four string members. Extra keys in the payload for
    /// this section are dropped on reading, since Newtonsoft.Json ignores unknown members by
    /// default.
    /// </summary>
    public class Icms40
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("motDesicms")]
        public string MotDesicms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsDeson")]
        public string VIcmsDeson { get; set; } = null!;
    }

    /// <summary>
    /// Nothing in these classes ties one Icms variant to another, so which of them is filled for an
    /// item depends on the incoming JSON alone.
    /// </summary>
    public class Icms60
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pFcpSTRet")]
        public string PFcpSTRet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcmsEfet")]
        public string PIcmsEfet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pRedBCEfet")]
        public string PRedBCEfet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pST")]
        public string PST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcEfet")]
        public string VBcEfet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcFcpSTRet")]
        public string VBcFcpSTRet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcStRet")]
        public string VBcStRet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFcpSTRet")]
        public string VFcpSTRet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsEfet")]
        public string VIcmsEfet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsSTRet")]
        public string VIcmsSTRet { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsSubSTituto")]
        public string VIcmsSubSTituto { get; set; } = null!;
    }

    /// <summary>
    /// Uses the key modBC with an upper-case C, where Icms20 and Icms90 use modBc. The property
    /// name follows the key, so code shared across variants must refer to ModBC or ModBc per class.
    /// </summary>
    public class Icms70
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBC")]
        public string ModBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBcSt")]
        public string ModBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pFcpST")]
        public string PFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcms")]
        public string PIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcmsST")]
        public string PIcmsST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pMVAST")]
        public string PMVAST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pRedBC")]
        public string PRedBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBc")]
        public string VBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcFcpST")]
        public string VBcFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcSt")]
        public string VBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFcpST")]
        public string VFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcms")]
        public string VIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsST")]
        public string VIcmsST { get; set; } = null!;
    }

    /// <summary>
    /// Has seventeen string members, more than any other IcmsNN class in the file, and none typed
    /// object.
    /// </summary>
    public class Icms90
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBc")]
        public string ModBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBcSt")]
        public string ModBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("motDesIcms")]
        public string MotDesIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pFcpST")]
        public string PFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcms")]
        public string PIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcmsST")]
        public string PIcmsST { get; set; } = null!;

        /// <summary>
        /// Key pMVaST here, pMVAST in Icms30 and Icms70. The property names differ in the same way,
        /// so shared code must use the right spelling per class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("pMVaST")]
        public string PMVaST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pRedBC")]
        public string PRedBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBc")]
        public string VBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcFcpST")]
        public string VBcFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcSt")]
        public string VBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFcpST")]
        public string VFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcms")]
        public string VIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsDeson")]
        public string VIcmsDeson { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsST")]
        public string VIcmsST { get; set; } = null!;
    }

    /// <summary>
    /// Has the same fourteen members and JSON keys as IcmsST below. The two are separate types, so
    /// a value of one cannot be assigned to the other, and any mapping between them must copy each
    /// property.
    /// </summary>
    public class IcmsPart
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBC")]
        public string ModBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBcSt")]
        public string ModBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pBcOp")]
        public string PBcOp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcms")]
        public string PIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcmsST")]
        public string PIcmsST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pMVaST")]
        public string PMVaST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pRedBc")]
        public string PRedBc { get; set; } = null!;

        /// <summary>
        /// Held as raw text. No format or length is checked on reading or writing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("stateST")]
        public string StateST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBc")]
        public string VBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcSt")]
        public string VBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcms")]
        public string VIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsST")]
        public string VIcmsST { get; set; } = null!;
    }

    /// <summary>
    /// Identical in shape to IcmsPart. A change to one class's keys does not carry over to the
    /// other, so an edit made for the JSON format needs repeating in both.
    /// </summary>
    public class IcmsST
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBC")]
        public string ModBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("modBcSt")]
        public string ModBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("orig")]
        public string Orig { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pBcOp")]
        public string PBcOp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcms")]
        public string PIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pIcmsST")]
        public string PIcmsST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pMVaST")]
        public string PMVaST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pRedBc")]
        public string PRedBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("stateST")]
        public string StateST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBc")]
        public string VBc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcSt")]
        public string VBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcms")]
        public string VIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsST")]
        public string VIcmsST { get; set; } = null!;
    }

    /// <summary>
    /// Mixes string and object members. QBCSingleHold, VFCPUFDest, VIcmsSingleHold, VIcmsUFDest,
    /// VIcmsUFSender and VTotTax are object, and each receives a long, double, string, JObject or
    /// JArray depending on the JSON token.
    /// </summary>
    public class IcmsTot
    {
        /// <summary>
        /// On writing, an object member is serialized from its runtime value, so a JObject read in
        /// is written back out as the same nested structure.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("qBCSingleHold")]
        public object QBCSingleHold { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBC")]
        public string VBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBcSt")]
        public string VBcSt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vCofins")]
        public string VCofins { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vDesc")]
        public string VDesc { get; set; } = null!;

        /// <summary>
        /// The key is upper-case vFCP while the property is VFcp. Serializing writes vFCP, and
        /// reading matches vFCP exactly or any other casing through the fallback.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("vFCP")]
        public string VFcp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFCPST")]
        public string VFcpST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFCPSTHold")]
        public string VFcpSTHold { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFCPUFDest")]
        public object VFCPUFDest { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vFreight")]
        public string VFreight { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcms")]
        public string VIcms { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsUnburd")]
        public string VIcmsUnburd { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsSingleHold")]
        public object VIcmsSingleHold { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsUFDest")]
        public object VIcmsUFDest { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIcmsUFSender")]
        public object VIcmsUFSender { get; set; } = null!;

        /// <summary>
        /// The property VII maps to the key vIi. Renaming the property leaves the JSON unchanged as
        /// long as the attribute stays.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("vIi")]
        public string VII { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIpi")]
        public string VIpi { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vIpiReturn")]
        public string VIpiReturn { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vInvoice")]
        public string VInvoice { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vOther")]
        public string VOther { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vPis")]
        public string VPis { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vProd")]
        public string VProd { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vInsur")]
        public string VInsur { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vST")]
        public string VST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vTotTax")]
        public object VTotTax { get; set; } = null!;
    }

    /// <summary>
    /// Mostly text members. DtOutIn is the only value-typed property in the file, while DtCont,
    /// IndIntermed, InvRef, XJust and IndPay are typed object.
    /// </summary>
    public class Ide
    {
        [Newtonsoft.Json.JsonProperty("cDigit")]
        public string CDigit { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cMunGf")]
        public string CMunGf { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cInv")]
        public string CInv { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cState")]
        public string CState { get; set; } = null!;

        /// <summary>
        /// Declared object?, so null is an expected value here. The null! initializer only starts
        /// it as null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dtCont")]
        public object? DtCont { get; set; } = null!;

        /// <summary>
        /// Kept as a string, so the dtEmi text is passed through unparsed, whereas dtOutIn below is
        /// converted to DateTime on reading.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dtEmi")]
        public string DtEmi { get; set; } = null!;

        /// <summary>
        /// As a non-nullable DateTime, an absent key leaves default(DateTime), while a JSON null
        /// here makes Newtonsoft.Json throw a JsonSerializationException and stop reading. A date
        /// string is parsed to a DateTime whose Kind depends on the serializer's date settings.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dtOutIn")]
        public DateTime DtOutIn { get; set; }

        [Newtonsoft.Json.JsonProperty("finInv")]
        public string FinInv { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("idDest")]
        public string IdDest { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("indFinal")]
        public string IndFinal { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("indIntermed")]
        public object IndIntermed { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("indPres")]
        public string IndPres { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("mod")]
        public string Mod { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("natOp")]
        public string NatOp { get; set; } = null!;

        /// <summary>
        /// Typed object, so a JSON array arrives as a JArray and a single object as a JObject.
        /// Callers must handle whichever shape the payload uses.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("invRef")]
        public object InvRef { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("nInvoice")]
        public string NInvoice { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("procEmi")]
        public string ProcEmi { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("serie")]
        public string Serie { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("tpAmb")]
        public string TpAmb { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("tpEmis")]
        public string TpEmis { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("tpImp")]
        public string TpImp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("tpNF")]
        public string TpNF { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("verProc")]
        public string VerProc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("xJust")]
        public object XJust { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("indPay")]
        public object IndPay { get; set; } = null!;
    }

    /// <summary>
    /// Carries two text members, a list of ObsCont field and text pairs, and ProcRef, which is
    /// object and holds whichever token the JSON supplied.
    /// </summary>
    public class InfAdd
    {
        [Newtonsoft.Json.JsonProperty("infAdFisco")]
        public string InfAdFisco { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("infCpl")]
        public string InfCpl { get; set; } = null!;

        /// <summary>
        /// Filled with a List&lt;ObsCont&gt; when the key holds an array. It stays null when the
        /// key is missing or null, so enumerating it needs a null check.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("obsCont")]
        public IEnumerable<ObsCont> ObsCont { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("procRef")]
        public object ProcRef { get; set; } = null!;
    }

    /// <summary>
    /// Every reference-typed member starts null. A payload without, for example, the total key
    /// leaves Total null, and dereferencing it throws NullReferenceException.
    /// </summary>
    public class InfInv
    {
        [Newtonsoft.Json.JsonProperty("charge")]
        public Charge Charge { get; set; } = null!;

        /// <summary>
        /// Buy, Delivery, InfIntermed and Withdraw are declared object? and take any token, while
        /// the other sections are bound to named classes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("buy")]
        public object? Buy { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("dest")]
        public Dest Dest { get; set; } = null!;

        /// <summary>
        /// Read into a List&lt;Det&gt; when present. The JSON array order is kept, so item order
        /// matches the payload.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("det")]
        public IEnumerable<Det> Det { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("emit")]
        public Emit Emit { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("delivery")]
        public object? Delivery { get; set; } = null!;

        /// <summary>
        /// This key starts with a capital I, unlike the others. Serializing writes Id, and reading
        /// also accepts id through the case-insensitive fallback.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Id")]
        public string Id { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("ide")]
        public Ide Ide { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("infAdd")]
        public InfAdd InfAdd { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("infIntermed")]
        public object? InfIntermed { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("techResp")]
        public TechResp TechResp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pay")]
        public Pay Pay { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("withdraw")]
        public object? Withdraw { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("total")]
        public Total Total { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("transp")]
        public Transp Transp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("version")]
        public string Version { get; set; } = null!;
    }

    /// <summary>
    /// Mostly string members. Id and XMsg are object, so they keep the JSON token type, and this Id
    /// is object while InfInv.Id is string.
    /// </summary>
    public class InfProt
    {
        [Newtonsoft.Json.JsonProperty("kInv")]
        public string KInv { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cStat")]
        public string CStat { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("dtRecept")]
        public string DtRecept { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("digVal")]
        public string DigVal { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("Id")]
        public object Id { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("nProt")]
        public string NProt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("tpAmb")]
        public string TpAmb { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("verApp")]
        public string VerApp { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("xMotive")]
        public string XMotive { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("xMsg")]
        public object XMsg { get; set; } = null!;
    }

    /// <summary>
    /// Pairs InfInv with InfInvSupl. InfInvSupl is object, so its contents reach callers as a
    /// JObject or a primitive value rather than as a typed class.
    /// </summary>
    public class Invoice
    {
        [Newtonsoft.Json.JsonProperty("infInv")]
        public InfInv InfInv { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("infInvSupl")]
        public object InfInvSupl { get; set; } = null!;
    }

    /// <summary>
    /// Wraps InfProt with its own version text under the key versao, while InfInv uses the key
    /// version. The keys are spelled differently, so the case-insensitive fallback does not match
    /// one to the other.
    /// </summary>
    public class InvoiceProt
    {
        [Newtonsoft.Json.JsonProperty("infProt")]
        public InfProt InfProt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("versao")]
        public string Versao { get; set; } = null!;
    }

    /// <summary>
    /// One field and text pair inside InfAdd.ObsCont. Duplicate pairs stay separate list entries,
    /// since nothing here merges them.
    /// </summary>
    public class ObsCont
    {
        [Newtonsoft.Json.JsonProperty("xField")]
        public string XField { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("xText")]
        public string XText { get; set; } = null!;
    }

    /// <summary>
    /// DetPay becomes a List&lt;DetPay&gt; when present and stays null when absent. VChange is kept
    /// as text.
    /// </summary>
    public class Pay
    {
        [Newtonsoft.Json.JsonProperty("detPay")]
        public IEnumerable<DetPay> DetPay { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vChange")]
        public string VChange { get; set; } = null!;
    }

    /// <summary>
    /// Holds three variants, PisRate, PisNt and PisOther. Newtonsoft.Json fills only those whose
    /// keys appear, so the rest stay null and code must test each before use. Nothing here enforces
    /// that exactly one is set.
    /// </summary>
    public class Pis
    {
        [Newtonsoft.Json.JsonProperty("pisRate")]
        public PisRate PisRate { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pisNt")]
        public PisNt PisNt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pisOther")]
        public PisOther PisOther { get; set; } = null!;
    }

    /// <summary>
    /// The property is named CST though the key is cSt, as in PisRate and PisOther. The attribute
    /// keeps the JSON spelling independent of the C# name.
    /// </summary>
    public class PisNt
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CST { get; set; } = null!;
    }

    public class PisRate
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pPis")]
        public string PPis { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBc")]
        public string VBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vPis")]
        public string VPis { get; set; } = null!;
    }

    /// <summary>
    /// Carries the same four members as PisRate plus QBCProd and VRateProd, all as strings.
    /// </summary>
    public class PisOther
    {
        [Newtonsoft.Json.JsonProperty("cSt")]
        public string CST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pPis")]
        public string PPis { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("qBcProd")]
        public string QBCProd { get; set; } = null!;
        [Newtonsoft.Json.JsonProperty("vRateProd")]
        public string VRateProd { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBc")]
        public string VBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vPis")]
        public string VPis { get; set; } = null!;
    }

    /// <summary>
    /// Pis has no member of this type. It carries sumIndPisST where the other Pis classes carry a
    /// cSt key.
    /// </summary>
    public class PisST
    {
        [Newtonsoft.Json.JsonProperty("sumIndPisST")]
        public string SumIndPisST { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("pPis")]
        public string PPis { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vBc")]
        public string VBC { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vPis")]
        public string VPis { get; set; } = null!;
    }

    /// <summary>
    /// Mostly string members, with two nested objects, Fuel and VehicProd, each left null when its
    /// key is missing or null.
    /// </summary>
    public class Prod
    {
        [Newtonsoft.Json.JsonProperty("cBenef")]
        public string CBenef { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cEan")]
        public string CEan { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cEanTax")]
        public string CEanTax { get; set; } = null!;

        /// <summary>
        /// The key ceST differs in casing from the property CESt. Writing emits ceST, and reading
        /// accepts any casing of it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ceST")]
        public string CESt { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cfop")]
        public string Cfop { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("fuel")]
        public Fuel Fuel { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("cProd")]
        public string CProd { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("indScale")]
        public string IndScale { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("indTot")]
        public string IndTot { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("ncm")]
        public string Ncm { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("nFci")]
        public string NFci { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("nItemPurch")]
        public string NItemPurch { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("qCom")]
        public string QCom { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("qTax")]
        public string QTax { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("uCom")]
        public string UCom { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("uTax")]
        public string UTax { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vDesc")]
        public string VDesc { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vehicProd")]
        public VehicProd VehicProd { get; set; } = null!;

        /// <summary>
        /// vFrete, vOutro and vSeg are spelled differently from vFreight, vOther and vInsur in
        /// IcmsTot. Code copying values between Prod and IcmsTot must map the names by hand rather
        /// than by key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("vFrete")]
        public string VFrete { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vOutro")]
        public string VOutro { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vProd")]
        public string VProd { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vUnCom")]
        public string VUnCom { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vUnTrib")]
        public string VUnTrib { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("xPed")]
        public string XPed { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("xProd")]
        public string XProd { get; set; } = null!;

        [Newtonsoft.Json.JsonProperty("vSeg")]
        public string VSeg { get; set; } = null!;

        /// <summary>
        /// Read as plain text. An empty JSON string gives an empty string, while a missing key
        /// gives null, so the two cases stay distinct.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("extipi")]
        public string Extipi { get; set; } = null!;
    }

    /// <summary>
    /// Reached through Prod.Fuel. Its three string members are each null when their key is absent,
    /// and the whole Fuel is null when fuel is missing or null in the JSON.
    /// </summary>
    public class Fuel
    {
        [Newtonsoft.Json.JsonProperty("cProdAnp")]
        public string CProdAnp { get; set; } = null!;
        [Newtonsoft.Json.JsonProperty("descAnp")]
        public string DescAnp { get; set; } = null!;
        [Newtonsoft.Json.JsonProperty("stateConsume")]
        public string StateConsume { get; set; } = null!;
    }
}
