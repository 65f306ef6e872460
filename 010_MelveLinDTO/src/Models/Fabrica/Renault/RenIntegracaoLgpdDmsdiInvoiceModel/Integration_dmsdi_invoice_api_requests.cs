/*
 * Describes invoice payloads as Newtonsoft.Json-annotated classes whose JsonProperty names fix the
 * exact JSON keys. InvoicesPostDtoRequest is a flat request whose documented rules make some
 * fields required only when others are absent. InvoiceRequest is a nested document holding a list
 * of Invoice objects and an InvoiceProt. Within the nested parts, Dest and Emit carry their own
 * address classes, Det ties a Tax to a Prod, and Charge groups Dup instalments with one Bill.
 * Cofins and Icms each offer one property per variant. Most amounts, rates and dates are strings,
 * so their formatting is left to whoever fills them.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel;

/// <summary>
/// None of the conditional rules below is checked by this class, so a request can be serialized
/// with NFe, CpfCnpjCli and NFeOriginal all null. Upper-case keys such as "CNPJBIR" come from the
/// attributes, so renaming a property leaves its JSON key unchanged.
/// </summary>
public class InvoicesPostDtoRequest
{
    /// <summary>
    /// Obrigatorio para o DMSDI, nas demais API o campo será ignorado
    /// </summary>
    [JsonProperty("CodigoBIR")]
    public string CodigoBir { get; set; }

    /// <summary>
    /// Obrigatorio para o DMSDI, nas demais API o campo será ignorado
    /// </summary>
    [JsonProperty("CNPJBIR")]
    public string CnpjBir { get; set; }

    /// <summary>
    /// Obrigatorio para o DMSDI, nas demais API o campo será ignorado
    /// </summary>
    [JsonProperty("CNPJMatriz")]
    public string CnpjMatriz { get; set; }

    /// <summary>
    /// Obrigatório caso o XML e o campo NFeOriginal não sejam enviados
    /// </summary>
    [JsonProperty("NFe")]
    public string NFe { get; set; }

    /// <summary>
    /// Obrigatório caso o XML e o campo NFeOriginal não sejam enviados
    /// </summary>
    [JsonProperty("CPFCNPJCLI")]
    public string CpfCnpjCli { get; set; }

    /// <summary>
    /// Obrigatório caso o XML e o campo NFe não sejam enviados
    /// </summary>
    [JsonProperty("NFeOriginal")]
    public string NFeOriginal { get; set; }

    /// <summary>
    /// Obrigatório caso o XML e o campo NFe não sejam enviados caso a integração seja do tipo "CancelNota"
    /// </summary>
    [JsonProperty("NfCanceladaJustificativa")]
    public string NfCanceladaJustificativa { get; set; }

    /// <summary>
    /// Obrigatório caso o XML e o campo NFe não sejam enviados caso a integração seja do tipo "CancelNota"
    /// </summary>
    [JsonProperty("NfCanceladaData")]
    public string NfCanceladaData { get; set; }
}

public class AddrDest
{
    [JsonProperty("zipCode")]
    public string ZipCode { get; set; }

    [JsonProperty("cMun")]
    public string CMun { get; set; }

    [JsonProperty("cCountry")]
    public string CCountry { get; set; }

    [JsonProperty("phone")]
    public string Phone { get; set; }

    [JsonProperty("number")]
    public string Number { get; set; }

    [JsonProperty("state")]
    public string State { get; set; }

    [JsonProperty("xDistrict")]
    public string XDistrict { get; set; }

    [JsonProperty("xCpl")]
    public string XCpl { get; set; }

    [JsonProperty("xAddresSType")]
    public string XAddresSType { get; set; }

    [JsonProperty("xMun")]
    public string XMun { get; set; }

    [JsonProperty("xCountry")]
    public string XCountry { get; set; }
}

/// <summary>
/// Same shape as AddrDest, but its country-code and district keys are "cContry" and "xDiSTrict"
/// instead of AddrDest's "cCountry" and "xDistrict", so the two classes do not write identical JSON
/// and one cannot simply stand in for the other.
/// </summary>
public class AddrEmit
{
    [JsonProperty("zipCode")]
    public string ZipCode { get; set; }

    [JsonProperty("cMun")]
    public string CMun { get; set; }

    [JsonProperty("cContry")]
    public string CContry { get; set; }

    [JsonProperty("phone")]
    public string Phone { get; set; }

    [JsonProperty("number")]
    public string Number { get; set; }

    [JsonProperty("state")]
    public string State { get; set; }

    [JsonProperty("xDiSTrict")]
    public string XDistrict { get; set; }

    [JsonProperty("xCpl")]
    public string XCpl { get; set; }

    [JsonProperty("xAddresSType")]
    public string XAddresSType { get; set; }

    [JsonProperty("xMun")]
    public string XMun { get; set; }

    [JsonProperty("xCountry")]
    public string XCountry { get; set; }
}

public class Bill
{
    [JsonProperty("nBill")]
    public string NBill { get; set; }

    [JsonProperty("vDisc")]
    public string VDisc { get; set; }

    [JsonProperty("vNet")]
    public string VNet { get; set; }

    [JsonProperty("vOrig")]
    public string VOrig { get; set; }
}

/// <summary>
/// Dup and Bill start null, so a Charge with no instalment list serializes dup as null unless the
/// serializer is set to ignore nulls.
/// </summary>
public class Charge
{
    [JsonProperty("dup")]
    public List<Dup> Dup { get; set; }

    [JsonProperty("bill")]
    public Bill Bill { get; set; }
}

/// <summary>
/// Has one property per variant, and nothing here stops several being set at once. CofinsOutr is
/// typed object, so on deserialization it receives whatever JSON value arrives (a primitive or a
/// JSON token object) and needs a runtime type check before use.
/// </summary>
public class Cofins
{
    [JsonProperty("cofinsRate")]
    public CofinsRate CofinsRate { get; set; }

    [JsonProperty("cofinsNT")]
    public CofinsNT CofinsNT { get; set; }

    [JsonProperty("cofinsOutr")]
    public object CofinsOutr { get; set; }
}

public class CofinsNT
{
    [JsonProperty("cSt")]
    public string CSt { get; set; }
}

public class CofinsRate
{
    [JsonProperty("cSt")]
    public string CSt { get; set; }

    [JsonProperty("pCofins")]
    public string PCofins { get; set; }

    [JsonProperty("vBc")]
    public string VBC { get; set; }

    [JsonProperty("vCofins")]
    public string VCofins { get; set; }
}

/// <summary>
/// Timestamp is a non-nullable DateTime. Left unset, it serializes as the default DateTime value
/// rather than null, and reading a JSON null into it makes Newtonsoft.Json throw.
/// </summary>
public class InvoiceRequest
{
    [JsonProperty("birCnpj")]
    public string BirCnpj { get; set; }

    [JsonProperty("parentCnpj")]
    public string ParentCnpj { get; set; }

    [JsonProperty("birCode")]
    public string BirCode { get; set; }

    [JsonProperty("parentBirCode")]
    public string ParentBirCode { get; set; }

    [JsonProperty("invoice")]
    public List<Invoice> Invoice { get; set; }

    [JsonProperty("invoiceProt")]
    public InvoiceProt InvoiceProt { get; set; }

    [JsonProperty("timestamp")]
    public DateTime Timestamp { get; set; }
}

public class Dest
{
    [JsonProperty("cnpj")]
    public string Cnpj { get; set; }

    /// <summary>
    /// Cpf is typed object while Cnpj is a string, so a deserialized Cpf may hold a number or a
    /// string depending on the JSON token received.
    /// </summary>
    [JsonProperty("cpf")]
    public object Cpf { get; set; }

    [JsonProperty("email")]
    public string Email { get; set; }

    [JsonProperty("addrDest")]
    public AddrDest AddrDest { get; set; }

    [JsonProperty("ie")]
    public string Ie { get; set; }

    [JsonProperty("im")]
    public object Im { get; set; }

    [JsonProperty("indIEDest")]
    public string IndIEDest { get; set; }

    [JsonProperty("xName")]
    public string XName { get; set; }

    [JsonProperty("iSuf")]
    public object ISuf { get; set; }

    [JsonProperty("idForeigner")]
    public object IdForeigner { get; set; }
}

/// <summary>
/// NItem is a string, so item numbering and its order across the list are up to the caller.
/// </summary>
public class Det
{
    [JsonProperty("tax")]
    public Tax Tax { get; set; }

    [JsonProperty("taxReturn")]
    public object TaxReturn { get; set; }

    [JsonProperty("infAdProd")]
    public object InfAdProd { get; set; }

    [JsonProperty("nItem")]
    public string NItem { get; set; }

    [JsonProperty("prod")]
    public Prod Prod { get; set; }
}

public class DetPay
{
    [JsonProperty("card")]
    public object Card { get; set; }

    [JsonProperty("indPay")]
    public object IndPay { get; set; }

    [JsonProperty("tPay")]
    public string TPay { get; set; }

    [JsonProperty("vPay")]
    public string VPay { get; set; }

    [JsonProperty("xPay")]
    public object XPay { get; set; }
}

/// <summary>
/// Each instalment's due date, number and value are strings, written exactly as set.
/// </summary>
public class Dup
{
    [JsonProperty("dDue")]
    public string DDue { get; set; }

    [JsonProperty("nDup")]
    public string NDup { get; set; }

    [JsonProperty("vDup")]
    public string VDup { get; set; }
}

public class Emit
{
    [JsonProperty("cnae")]
    public object Cnae { get; set; }

    [JsonProperty("cnpj")]
    public string Cnpj { get; set; }

    [JsonProperty("crt")]
    public string Crt { get; set; }

    [JsonProperty("addrEmit")]
    public AddrEmit AddrEmit { get; set; }

    [JsonProperty("ie")]
    public string Ie { get; set; }

    [JsonProperty("ieST")]
    public object IeST { get; set; }

    [JsonProperty("im")]
    public object Im { get; set; }

    [JsonProperty("xFant")]
    public string XFant { get; set; }

    [JsonProperty("xName")]
    public string XName { get; set; }
}

/// <summary>
/// One property per variant, keyed icms00 to icms90 plus icmsST and icmsPart, with the icms00 slot
/// typed as Icms0. As with Cofins, nothing here limits how many are filled, and unset ones
/// serialize as null unless nulls are ignored.
/// </summary>
public class Icms
{
    [JsonProperty("icms00")]
    public Icms0 Icms00 { get; set; }

    [JsonProperty("icms10")]
    public Icms10 Icms10 { get; set; }

    [JsonProperty("icms20")]
    public Icms20 Icms20 { get; set; }

    [JsonProperty("icms30")]
    public Icms30 Icms30 { get; set; }

    [JsonProperty("icms40")]
    public Icms40 Icms40 { get; set; }

    [JsonProperty("icms60")]
    public Icms60 Icms60 { get; set; }

    [JsonProperty("icmsST")]
    public IcmsST IcmsST { get; set; }

    [JsonProperty("icms70")]
    public Icms70 Icms70 { get; set; }

    [JsonProperty("icmsPart")]
    public IcmsPart IcmsPart { get; set; }

    [JsonProperty("icms90")]
    public Icms90 Icms90 { get; set; }
}

public class Icms0
{
    [JsonProperty("cSt")]
    public string CSt { get; set; }

    [JsonProperty("modBc")]
    public string ModBc { get; set; }

    [JsonProperty("orig")]
    public string Orig { get; set; }

    [JsonProperty("pFcp")]
    public string PFcp { get; set; }

    [JsonProperty("pIcms")]
    public string PIcms { get; set; }

    [JsonProperty("vBc")]
    public string VBc { get; set; }

    [JsonProperty("vFcp")]
    public string VFcp { get; set; }

    [JsonProperty("vIcms")]
    public string VIcms { get; set; }
}

/// <summary>
/// Mixes string and object properties: PMVAST, PRedBcSt, VBc, VBcSt, VFcpST and VIcmsST are object,
/// so their deserialized runtime type depends on the JSON token, while the rest are strings.
/// </summary>
public class Icms10
{
    [JsonProperty("cSt")]
    public string CSt { get; set; }

    [JsonProperty("modBc")]
    public string ModBc { get; set; }

    [JsonProperty("modBcSt")]
    public string ModBcSt { get; set; }

    [JsonProperty("orig")]
    public string Orig { get; set; }

    [JsonProperty("pFcpST")]
    public string PFcpST { get; set; }

    [JsonProperty("pIcms")]
    public string PIcms { get; set; }

    [JsonProperty("pIcmsST")]
    public string PIcmsST { get; set; }

    [JsonProperty("pMVAST")]
    public object PMVAST { get; set; }

    [JsonProperty("pRedBcSt")]
    public object PRedBcSt { get; set; }

    [JsonProperty("vBc")]
    public object VBc { get; set; }

    [JsonProperty("vBcFcpST")]
    public string VBcFcpST { get; set; }

    [JsonProperty("vBcSt")]
    public object VBcSt { get; set; }

    [JsonProperty("vFcpST")]
    public object VFcpST { get; set; }

    [JsonProperty("vIcms")]
    public string VIcms { get; set; }

    [JsonProperty("vIcmsST")]
    public object VIcmsST { get; set; }
}
