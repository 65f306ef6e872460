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
        /// Sender of the goods.
        /// </summary>
        public TCTeInfCteRem rem { get; set; }

        /// <summary>
        /// Receiver of the goods.
        /// </summary>
        public TCTeInfCteDest dest { get; set; }

        /// <summary>
        /// Taxes of the service.
        /// </summary>
        public TCTeInfCteImp imp { get; set; }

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
