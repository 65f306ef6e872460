using System.Xml.Serialization;

namespace MelveLin.Faturamento.Models.Belrorix.procNFe
{
    // Classes of the NF-e 4.00 distribution file (nfeProc, leiaute procNFe_v4.00.xsd), in the form
    // xsd.exe gives them: element names are the schema's, decimal values stay as the text of the
    // file (TDec_*), and a choice of elements is an object Item/Items whose runtime type tells which
    // element came. Only the parts of the layout that the billing code reads are declared; the
    // XmlSerializer skips the other elements of a file.

    /// <summary>
    /// nfeProc: the authorised NF-e (NFe) as the tax office returns it.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("nfeProc", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class TNfeProc
    {
        public TNFe NFe { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFe
    {
        public TNFeInfNFe infNFe { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFe
    {
        public TNFeInfNFeIde ide { get; set; }

        /// <summary>
        /// Billing: the invoice (fat) and its instalments (dup).
        /// </summary>
        public TNFeInfNFeCobr cobr { get; set; }

        /// <summary>
        /// Means of payment.
        /// </summary>
        public TNFeInfNFePag pag { get; set; }

        /// <summary>
        /// One element per item of the invoice, in the order of nItem.
        /// </summary>
        [XmlElement("det")]
        public TNFeInfNFeDet[] det { get; set; }

        [XmlAttribute]
        public string versao { get; set; }

        /// <summary>
        /// "NFe" followed by the 44-digit access key.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeIde
    {
        /// <summary>
        /// Documents referenced by this invoice (a return names the invoice it returns).
        /// </summary>
        [XmlElement("NFref")]
        public TNFeInfNFeIdeNFref[] NFref { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeIdeNFref
    {
        /// <summary>
        /// The access key of the referenced NF-e (refNFe) or CT-e (refCTe), as text.
        /// </summary>
        [XmlElement("refCTe", typeof(string))]
        [XmlElement("refNFe", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        /// <summary>
        /// Which element Item came from: both hold text, so the serializer needs it to tell them apart.
        /// </summary>
        [XmlIgnore]
        public TNFeInfNFeIdeNFrefItemChoiceType ItemElementName { get; set; }
    }

    [System.Serializable]
    [XmlType(IncludeInSchema = false, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeNFrefItemChoiceType
    {
        refCTe,
        refNFe,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDet
    {
        public TNFeInfNFeDetImposto imposto { get; set; }

        [XmlAttribute]
        public string nItem { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImposto
    {
        /// <summary>
        /// ICMS for goods or ISSQN for services.
        /// </summary>
        [XmlElement("ICMS", typeof(TNFeInfNFeDetImpostoICMS))]
        [XmlElement("ISSQN", typeof(TNFeInfNFeDetImpostoISSQN))]
        public object[] Items { get; set; }

        public TNFeInfNFeDetImpostoPIS PIS { get; set; }

        public TNFeInfNFeDetImpostoCOFINS COFINS { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMS
    {
        /// <summary>
        /// The ICMS group of the item's tax situation (ICMS00 ... ICMS90).
        /// </summary>
        [XmlElement("ICMS00", typeof(TNFeInfNFeDetImpostoICMSICMS00))]
        [XmlElement("ICMS10", typeof(TNFeInfNFeDetImpostoICMSICMS10))]
        [XmlElement("ICMS20", typeof(TNFeInfNFeDetImpostoICMSICMS20))]
        [XmlElement("ICMS30", typeof(TNFeInfNFeDetImpostoICMSICMS30))]
        [XmlElement("ICMS40", typeof(TNFeInfNFeDetImpostoICMSICMS40))]
        [XmlElement("ICMS51", typeof(TNFeInfNFeDetImpostoICMSICMS51))]
        [XmlElement("ICMS60", typeof(TNFeInfNFeDetImpostoICMSICMS60))]
        [XmlElement("ICMS70", typeof(TNFeInfNFeDetImpostoICMSICMS70))]
        [XmlElement("ICMS90", typeof(TNFeInfNFeDetImpostoICMSICMS90))]
        public object Item { get; set; }
    }

    /// <summary>
    /// Origin of the goods (orig), 0 national ... 8 national with import content above 70%.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum Torig
    {
        [XmlEnum("0")] Item0,
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4,
        [XmlEnum("5")] Item5,
        [XmlEnum("6")] Item6,
        [XmlEnum("7")] Item7,
        [XmlEnum("8")] Item8,
    }

    /// <summary>
    /// Tax situation code (CST) of ICMS, and of PIS/COFINS (01, 02).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeDetImpostoCST
    {
        [XmlEnum("00")] Item00,
        [XmlEnum("01")] Item01,
        [XmlEnum("02")] Item02,
        [XmlEnum("10")] Item10,
        [XmlEnum("20")] Item20,
        [XmlEnum("30")] Item30,
        [XmlEnum("40")] Item40,
        [XmlEnum("41")] Item41,
        [XmlEnum("50")] Item50,
        [XmlEnum("51")] Item51,
        [XmlEnum("60")] Item60,
        [XmlEnum("70")] Item70,
        [XmlEnum("90")] Item90,
    }

    /// <summary>
    /// How the ICMS base is fixed (modBC 0..3) or the ICMS-ST base (modBCST 0..6).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeDetImpostoICMSModBC
    {
        [XmlEnum("0")] Item0,
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4,
        [XmlEnum("5")] Item5,
        [XmlEnum("6")] Item6,
    }

    /// <summary>
    /// Reason for the ICMS relief (motDesICMS / motDesICMSST).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeDetImpostoICMSMotDes
    {
        [XmlEnum("1")] Item1,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4,
        [XmlEnum("5")] Item5,
        [XmlEnum("6")] Item6,
        [XmlEnum("7")] Item7,
        [XmlEnum("8")] Item8,
        [XmlEnum("9")] Item9,
        [XmlEnum("10")] Item10,
        [XmlEnum("11")] Item11,
        [XmlEnum("12")] Item12,
        [XmlEnum("16")] Item16,
        [XmlEnum("90")] Item90,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS00
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string pFCP { get; set; }
        public string vFCP { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS10
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string vBCFCP { get; set; }
        public string pFCP { get; set; }
        public string vFCP { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBCST { get; set; }
        public string pMVAST { get; set; }
        public string pRedBCST { get; set; }
        public string vBCST { get; set; }
        public string pICMSST { get; set; }
        public string vICMSST { get; set; }
        public string vBCFCPST { get; set; }
        public string pFCPST { get; set; }
        public string vFCPST { get; set; }
        public string vICMSSTDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMSST { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS20
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBC { get; set; }
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string vBCFCP { get; set; }
        public string pFCP { get; set; }
        public string vFCP { get; set; }
        public string vICMSDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMS { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS30
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBCST { get; set; }
        public string pMVAST { get; set; }
        public string pRedBCST { get; set; }
        public string vBCST { get; set; }
        public string pICMSST { get; set; }
        public string vICMSST { get; set; }
        public string vBCFCPST { get; set; }
        public string pFCPST { get; set; }
        public string vFCPST { get; set; }
        public string vICMSDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMS { get; set; }
    }

    /// <summary>
    /// ICMS40: exempt (40), not taxed (41) or suspended (50).
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS40
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public string vICMSDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMS { get; set; }
    }

    /// <summary>
    /// ICMS51: deferral.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS51
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBC { get; set; }
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMSOp { get; set; }
        public string pDif { get; set; }
        public string vICMSDif { get; set; }
        public string vICMS { get; set; }
        public string vBCFCP { get; set; }
        public string pFCP { get; set; }
        public string vFCP { get; set; }
        public string pFCPDif { get; set; }
        public string vFCPDif { get; set; }
        public string vFCPEfet { get; set; }
    }

    /// <summary>
    /// ICMS60: ICMS charged earlier by tax substitution.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS60
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public string vBCSTRet { get; set; }
        public string pST { get; set; }
        public string vICMSSubstituto { get; set; }
        public string vICMSSTRet { get; set; }
        public string vBCFCPSTRet { get; set; }
        public string pFCPSTRet { get; set; }
        public string vFCPSTRet { get; set; }
        public string pRedBCEfet { get; set; }
        public string vBCEfet { get; set; }
        public string pICMSEfet { get; set; }
        public string vICMSEfet { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS70
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBC { get; set; }
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string vBCFCP { get; set; }
        public string pFCP { get; set; }
        public string vFCP { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBCST { get; set; }
        public string pMVAST { get; set; }
        public string pRedBCST { get; set; }
        public string vBCST { get; set; }
        public string pICMSST { get; set; }
        public string vICMSST { get; set; }
        public string vBCFCPST { get; set; }
        public string pFCPST { get; set; }
        public string vFCPST { get; set; }
        public string vICMSDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMS { get; set; }
        public string vICMSSTDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMSST { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS90
    {
        public Torig orig { get; set; }
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBC { get; set; }
        public string vBC { get; set; }
        public string pRedBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string vBCFCP { get; set; }
        public string pFCP { get; set; }
        public string vFCP { get; set; }
        public TNFeInfNFeDetImpostoICMSModBC modBCST { get; set; }
        public string pMVAST { get; set; }
        public string pRedBCST { get; set; }
        public string vBCST { get; set; }
        public string pICMSST { get; set; }
        public string vICMSST { get; set; }
        public string vBCFCPST { get; set; }
        public string pFCPST { get; set; }
        public string vFCPST { get; set; }
        public string vICMSDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMS { get; set; }
        public string vICMSSTDeson { get; set; }
        public TNFeInfNFeDetImpostoICMSMotDes motDesICMSST { get; set; }
    }

    /// <summary>
    /// ISSQN of a service item.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoISSQN
    {
        public string vBC { get; set; }
        public string vAliq { get; set; }
        public string vISSQN { get; set; }
        public string cMunFG { get; set; }
        public string cListServ { get; set; }

        /// <summary>
        /// The service's code in the municipality's own list.
        /// </summary>
        public string cServico { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPIS
    {
        /// <summary>
        /// PISAliq when PIS is charged at a rate on the value (CST 01, 02).
        /// </summary>
        [XmlElement("PISAliq", typeof(TNFeInfNFeDetImpostoPISPISAliq))]
        public object Item { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPISPISAliq
    {
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public string vBC { get; set; }
        public string pPIS { get; set; }
        public string vPIS { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINS
    {
        /// <summary>
        /// COFINSAliq when COFINS is charged at a rate on the value (CST 01, 02).
        /// </summary>
        [XmlElement("COFINSAliq", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSAliq))]
        public object Item { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSAliq
    {
        public TNFeInfNFeDetImpostoCST CST { get; set; }
        public string vBC { get; set; }
        public string pCOFINS { get; set; }
        public string vCOFINS { get; set; }
    }
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCobr
    {
        public TNFeInfNFeCobrFat fat { get; set; }

        [XmlElement("dup")]
        public TNFeInfNFeCobrDup[] dup { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCobrFat
    {
        public string nFat { get; set; }

        public string vOrig { get; set; }

        public string vDesc { get; set; }

        public string vLiq { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCobrDup
    {
        public string nDup { get; set; }

        /// <summary>
        /// Due date, as text (AAAA-MM-DD).
        /// </summary>
        public string dVenc { get; set; }

        public string vDup { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFePag
    {
        [XmlElement("detPag")]
        public TNFeInfNFePagDetPag[] detPag { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFePagDetPag
    {
        public TNFeInfNFePagDetPagIndPag indPag { get; set; }

        /// <summary>
        /// Means of payment code (01 cash, 03 credit card...), as text.
        /// </summary>
        public string tPag { get; set; }

        public string xPag { get; set; }

        public string vPag { get; set; }

        public TNFeInfNFePagDetPagCard card { get; set; }
    }

    /// <summary>
    /// 0 payment in cash, 1 payment in instalments.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFePagDetPagIndPag
    {
        [XmlEnum("0")]
        Item0,

        [XmlEnum("1")]
        Item1,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFePagDetPagCard
    {
        public TNFeInfNFePagDetPagCardTpIntegra tpIntegra { get; set; }

        public string CNPJ { get; set; }

        /// <summary>
        /// Card brand code, as text.
        /// </summary>
        public string tBand { get; set; }

        public string cAut { get; set; }
    }

    /// <summary>
    /// 1 payment integrated with the automation system, 2 not integrated.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFePagDetPagCardTpIntegra
    {
        [XmlEnum("1")]
        Item1,

        [XmlEnum("2")]
        Item2,
    }
}
