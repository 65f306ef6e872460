using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento.SchemaCte_v400.procCTe
{
    // Classes of the CT-e 4.00 distribution file (cteProc, leiaute procCTe_v4.00.xsd), in the form
    // xsd.exe gives them: element names are the schema's, decimal values stay as the text of the
    // file, and a choice of elements is an object Item whose runtime type (or, for a choice of
    // texts, the element that came) tells which one. Only the parts of the layout that the billing
    // code reads are declared; the XmlSerializer skips the other elements of a file.

    /// <summary>
    /// cteProc: the authorised CT-e (transport document) as the tax office returns it.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte", IsNullable = false)]
    public class cteProc
    {
        public TCTe CTe { get; set; }

        /// <summary>
        /// The tax office's authorisation of the CT-e.
        /// </summary>
        public TProtCTe protCTe { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTe
    {
        public TCTeInfCte infCte { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCte
    {
        /// <summary>
        /// Identification of the CT-e (number, series, model, issue date).
        /// </summary>
        public TCTeInfCteIde ide { get; set; }

        /// <summary>
        /// Additional data: free observations and the ObsCont field/text pairs.
        /// </summary>
        public TCTeInfCteCompl compl { get; set; }

        /// <summary>
        /// Issuer of the CT-e (the carrier).
        /// </summary>
        public TCTeInfCteEmit emit { get; set; }

        /// <summary>
        /// Sender of the goods.
        /// </summary>
        public TCTeInfCteRem rem { get; set; }

        /// <summary>
        /// Receiver of the goods.
        /// </summary>
        public TCTeInfCteDest dest { get; set; }

        /// <summary>
        /// Values of the service.
        /// </summary>
        public TCTeInfCteVPrest vPrest { get; set; }

        /// <summary>
        /// Taxes of the service.
        /// </summary>
        public TCTeInfCteImp imp { get; set; }

        /// <summary>
        /// The content of the CT-e: for a normal CT-e an infCTeNorm.
        /// </summary>
        [XmlElement("infCTeNorm", typeof(TCTeInfCteInfCTeNorm))]
        public object[] Items { get; set; }

        [XmlAttribute]
        public string versao { get; set; }

        /// <summary>
        /// "CTe" followed by the 44-digit access key.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteRem
    {
        /// <summary>
        /// The sender's CNPJ or CPF, as text.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        /// <summary>
        /// Whether Item is a CNPJ or a CPF.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceTypeCNPJCPF ItemElementName { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteDest
    {
        /// <summary>
        /// The receiver's CNPJ or CPF, as text.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        /// <summary>
        /// Whether Item is a CNPJ or a CPF.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceTypeCNPJCPF ItemElementName { get; set; }

        /// <summary>
        /// The receiver's address.
        /// </summary>
        public TEndereco enderDest { get; set; }
    }

    [System.Serializable]
    [XmlType(IncludeInSchema = false, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum ItemChoiceTypeCNPJCPF
    {
        CNPJ,
        CPF,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteIde
    {
        /// <summary>
        /// Model of the document ("57").
        /// </summary>
        public string mod { get; set; }

        public string serie { get; set; }

        /// <summary>
        /// Number of the CT-e.
        /// </summary>
        public string nCT { get; set; }

        /// <summary>
        /// Issue date and time (AAAA-MM-DDThh:mm:ssTZD).
        /// </summary>
        public string dhEmi { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteCompl
    {
        /// <summary>
        /// Free observations.
        /// </summary>
        public string xObs { get; set; }

        /// <summary>
        /// Field/text pairs for the taxpayer's own use.
        /// </summary>
        [XmlElement("ObsCont")]
        public TCTeInfCteComplObsCont[] ObsCont { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteComplObsCont
    {
        public string xTexto { get; set; }

        [XmlAttribute]
        public string xCampo { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteEmit
    {
        /// <summary>
        /// The issuer's CNPJ or CPF, as text.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        /// <summary>
        /// Whether Item is a CNPJ or a CPF.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceTypeCNPJCPF ItemElementName { get; set; }

        public string IE { get; set; }

        public string xNome { get; set; }

        public string xFant { get; set; }

        public TEndeEmi enderEmit { get; set; }
    }

    /// <summary>
    /// Address of the issuer.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TEndeEmi
    {
        public string xLgr { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }

        /// <summary>
        /// IBGE code of the city.
        /// </summary>
        public string cMun { get; set; }

        public string CEP { get; set; }

        /// <summary>
        /// State abbreviation.
        /// </summary>
        public string UF { get; set; }
    }

    /// <summary>
    /// Address of a party of the CT-e.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TEndereco
    {
        /// <summary>
        /// IBGE code of the city.
        /// </summary>
        public string cMun { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteVPrest
    {
        /// <summary>
        /// Total value of the service.
        /// </summary>
        public string vTPrest { get; set; }
    }

    /// <summary>
    /// Content of a normal CT-e.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteInfCTeNorm
    {
        public TCTeInfCteInfCTeNormInfCarga infCarga { get; set; }

        /// <summary>
        /// Billing: invoice and instalments.
        /// </summary>
        public TCTeInfCteInfCTeNormCobr cobr { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteInfCTeNormInfCarga
    {
        /// <summary>
        /// Main product of the cargo.
        /// </summary>
        public string proPred { get; set; }

        /// <summary>
        /// Other characteristics of the cargo.
        /// </summary>
        public string xOutCat { get; set; }

        /// <summary>
        /// Quantities of the cargo.
        /// </summary>
        [XmlElement("infQ")]
        public TCTeInfCteInfCTeNormInfCargaInfQ[] infQ { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteInfCTeNormInfCargaInfQ
    {
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteInfCTeNormCobr
    {
        public TCTeInfCteInfCTeNormCobrFat fat { get; set; }

        [XmlElement("dup")]
        public TCTeInfCteInfCTeNormCobrDup[] dup { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteInfCTeNormCobrFat
    {
        public string nFat { get; set; }
        public string vOrig { get; set; }
        public string vDesc { get; set; }
        public string vLiq { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteInfCTeNormCobrDup
    {
        public string nDup { get; set; }

        /// <summary>
        /// Due date (AAAA-MM-DD).
        /// </summary>
        public string dVenc { get; set; }

        public string vDup { get; set; }
    }

    /// <summary>
    /// Authorisation of the CT-e.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TProtCTe
    {
        public TProtCTeInfProt infProt { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TProtCTeInfProt
    {
        /// <summary>
        /// Date and time the tax office received the CT-e.
        /// </summary>
        public string dhRecbto { get; set; }

        /// <summary>
        /// Number of the authorisation protocol.
        /// </summary>
        public string nProt { get; set; }

        public string cStat { get; set; }

        public string xMotivo { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TCTeInfCteImp
    {
        public TImp ICMS { get; set; }
    }

    /// <summary>
    /// The ICMS of the service: one group by tax situation.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImp
    {
        [XmlElement("ICMS00", typeof(TImpICMS00))]
        [XmlElement("ICMS20", typeof(TImpICMS20))]
        [XmlElement("ICMS45", typeof(TImpICMS45))]
        [XmlElement("ICMS60", typeof(TImpICMS60))]
        [XmlElement("ICMS90", typeof(TImpICMS90))]
        [XmlElement("ICMSOutraUF", typeof(TImpICMSOutraUF))]
        [XmlElement("ICMSSN", typeof(TImpICMSSN))]
        public object Item { get; set; }
    }

    /// <summary>
    /// Normal taxation.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImpICMS00
    {
        public TImpICMS00CST CST { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMS00CST
    {
        [XmlEnum("00")] Item00,
    }

    /// <summary>
    /// Taxation with a reduced base.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImpICMS20
    {
        public TImpICMS20CST CST { get; set; }
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMS20CST
    {
        [XmlEnum("20")] Item20,
    }

    /// <summary>
    /// Exempt (40), not taxed (41) or deferred (51).
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImpICMS45
    {
        public TImpICMS45CST CST { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMS45CST
    {
        [XmlEnum("40")] Item40,
        [XmlEnum("41")] Item41,
        [XmlEnum("51")] Item51,
    }

    /// <summary>
    /// ICMS charged earlier by tax substitution.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImpICMS60
    {
        public TImpICMS60CST CST { get; set; }
        public string vBCSTRet { get; set; }
        public string vICMSSTRet { get; set; }
        public string pICMSSTRet { get; set; }
        public string vCred { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMS60CST
    {
        [XmlEnum("60")] Item60,
    }

    /// <summary>
    /// Other situations.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImpICMS90
    {
        public TImpICMS90CST CST { get; set; }
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string vCred { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMS90CST
    {
        [XmlEnum("90")] Item90,
    }

    /// <summary>
    /// ICMS due to a state other than the one where the service starts.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImpICMSOutraUF
    {
        public TImpICMSOutraUFCST CST { get; set; }
        public string pRedBCOutraUF { get; set; }
        public string vBCOutraUF { get; set; }
        public string pICMSOutraUF { get; set; }
        public string vICMSOutraUF { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMSOutraUFCST
    {
        [XmlEnum("90")] Item90,
    }

    /// <summary>
    /// Issuer under the Simples Nacional regime.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class TImpICMSSN
    {
        public TImpICMSSNCST CST { get; set; }
        public TImpICMSSNIndSN indSN { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMSSNCST
    {
        [XmlEnum("90")] Item90,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public enum TImpICMSSNIndSN
    {
        [XmlEnum("1")] Item1,
    }
}
