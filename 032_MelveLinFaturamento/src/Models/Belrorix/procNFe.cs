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

        /// <summary>
        /// The tax office's authorisation protocol of the NF-e.
        /// </summary>
        public TProtNFe protNFe { get; set; }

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
        /// Issuer of the invoice.
        /// </summary>
        public TNFeInfNFeEmit emit { get; set; }

        /// <summary>
        /// Recipient of the invoice.
        /// </summary>
        public TNFeInfNFeDest dest { get; set; }

        /// <summary>
        /// Billing: the invoice (fat) and its instalments (dup).
        /// </summary>
        public TNFeInfNFeCobr cobr { get; set; }

        /// <summary>
        /// Means of payment.
        /// </summary>
        public TNFeInfNFePag pag { get; set; }

        /// <summary>
        /// Additional information: free text for the tax office and the taxpayer, and the
        /// field/text pairs (obsCont, obsFisco).
        /// </summary>
        public TNFeInfNFeInfAdic infAdic { get; set; }

        /// <summary>
        /// One element per item of the invoice, in the order of nItem.
        /// </summary>
        [XmlElement("det")]
        public TNFeInfNFeDet[] det { get; set; }

        /// <summary>
        /// Totals of the invoice: ICMS, ISSQN and withheld taxes.
        /// </summary>
        public TNFeInfNFeTotal total { get; set; }

        /// <summary>
        /// Pickup location, when other than the issuer's address.
        /// </summary>
        public TLocal retirada { get; set; }

        /// <summary>
        /// Delivery location, when other than the recipient's address.
        /// </summary>
        public TLocal entrega { get; set; }

        /// <summary>
        /// Transport of the goods: freight mode, carrier, ICMS withheld on transport, volumes.
        /// </summary>
        public TNFeInfNFeTransp transp { get; set; }

        /// <summary>
        /// Export: state and place of shipment.
        /// </summary>
        public TNFeInfNFeExporta exporta { get; set; }

        /// <summary>
        /// People allowed to download the XML (CNPJ or CPF each).
        /// </summary>
        [XmlElement("autXML")]
        public TNFeInfNFeAutXML[] autXML { get; set; }

        /// <summary>
        /// Purchase data: commitment note, order and contract.
        /// </summary>
        public TNFeInfNFeCompra compra { get; set; }

        /// <summary>
        /// Intermediary of the transaction (marketplace).
        /// </summary>
        public TNFeInfNFeInfIntermed infIntermed { get; set; }

        /// <summary>
        /// Technical contact of the issuing software.
        /// </summary>
        public TInfRespTec infRespTec { get; set; }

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
        /// IBGE code of the issuer's state; the enum value is the code itself.
        /// </summary>
        public TCodUfIBGE cUF { get; set; }
        public string cNF { get; set; }
        public string natOp { get; set; }

        /// <summary>
        /// Model of the document: 55 NF-e, 65 NFC-e (names Item55, Item65).
        /// </summary>
        public TMod mod { get; set; }
        public string serie { get; set; }
        public string nNF { get; set; }

        /// <summary>
        /// Date and time of issue, as text (AAAA-MM-DDThh:mm:ssTZD).
        /// </summary>
        public string dhEmi { get; set; }

        /// <summary>
        /// Date and time the goods left or came in, as text (AAAA-MM-DDThh:mm:ssTZD).
        /// </summary>
        public string dhSaiEnt { get; set; }

        /// <summary>
        /// 0 entry, 1 exit (names Item0, Item1).
        /// </summary>
        public MelveLin.DTO.Models.Faturamento.TTipoNota tpNF { get; set; }

        /// <summary>
        /// Destination of the operation: 1 internal, 2 interstate, 3 abroad (the enum value is the code).
        /// </summary>
        public TNFeInfNFeIdeIdDest idDest { get; set; }
        public string cMunFG { get; set; }
        public MelveLin.DTO.Models.Faturamento.TTipoImpressao tpImp { get; set; }
        public MelveLin.DTO.Models.Faturamento.TFormaEmissao tpEmis { get; set; }
        public string cDV { get; set; }
        public MelveLin.DTO.Models.Faturamento.TTipoAmbiente tpAmb { get; set; }

        /// <summary>
        /// Purpose: 1 normal, 2 complementary, 3 adjustment, 4 return of goods (names Item1..Item4).
        /// </summary>
        public MelveLin.DTO.Models.Faturamento.TFinalidade finNFe { get; set; }

        /// <summary>
        /// 0 normal, 1 final consumer (the enum value is the code).
        /// </summary>
        public TNFeInfNFeIdeIndFinal indFinal { get; set; }

        /// <summary>
        /// Buyer's presence (the enum value is the code).
        /// </summary>
        public TNFeInfNFeIdeIndPres indPres { get; set; }
        public string indIntermed { get; set; }

        /// <summary>
        /// Whether indIntermed came in the file.
        /// </summary>
        [XmlIgnore]
        public bool indIntermedSpecified { get; set; }
        public MelveLin.DTO.Models.Faturamento.TProcessoEmissao procEmi { get; set; }
        public string verProc { get; set; }
        public string dhCont { get; set; }
        public string xJust { get; set; }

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
        /// <summary>
        /// The product or service of the item.
        /// </summary>
        public TNFeInfNFeDetProd prod { get; set; }

        public TNFeInfNFeDetImposto imposto { get; set; }

        /// <summary>
        /// Tax returned (devolution of goods): percentage of the goods returned and IPI returned.
        /// </summary>
        public TNFeInfNFeDetImpostoDevol impostoDevol { get; set; }

        /// <summary>
        /// Additional information of the item.
        /// </summary>
        public string infAdProd { get; set; }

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

        /// <summary>
        /// Approximate total of the taxes of the item (Lei 12.741/2012).
        /// </summary>
        public string vTotTrib { get; set; }

        public TNFeInfNFeDetImpostoPISST PISST { get; set; }

        public TNFeInfNFeDetImpostoCOFINSST COFINSST { get; set; }

        /// <summary>
        /// ICMS shared with the destination state (interstate sale to a final consumer).
        /// </summary>
        public TNFeInfNFeDetImpostoICMSUFDest ICMSUFDest { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSUFDest
    {
        public string vBCUFDest { get; set; }

        public string vBCFCPUFDest { get; set; }

        public string pFCPUFDest { get; set; }

        public string pICMSUFDest { get; set; }

        public string pICMSInter { get; set; }

        public string pICMSInterPart { get; set; }

        public string vFCPUFDest { get; set; }

        public string vICMSUFDest { get; set; }

        public string vICMSUFRemet { get; set; }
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

        /// <summary>
        /// Change given back to the payer.
        /// </summary>
        public string vTroco { get; set; }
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

    /// <summary>
    /// Model of the fiscal document: 55 NF-e, 65 NFC-e.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TMod
    {
        [XmlEnum("55")] Item55,
        [XmlEnum("65")] Item65,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeTpNF
    {
        [XmlEnum("0")] Item0,
        [XmlEnum("1")] Item1,
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TFinNFe
    {
        [XmlEnum("1")] Item1,
        [XmlEnum("2")] Item2,
        [XmlEnum("3")] Item3,
        [XmlEnum("4")] Item4,
    }

    /// <summary>
    /// Federal unit (state) of an address; EX for an address abroad.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TUf
    {
        AC, AL, AM, AP, BA, CE, DF, ES, GO, MA, MG, MS, MT, PA, PB, PE, PI, PR, RJ, RN, RO, RR, RS, SC, SE, SP, TO, EX,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeEmit
    {
        /// <summary>
        /// CNPJ or CPF of the issuer, as text; ItemElementName tells which.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public TNFeInfNFeEmitItemChoiceType ItemElementName { get; set; }

        public string xNome { get; set; }
        public string xFant { get; set; }
        public TEnderEmi enderEmit { get; set; }
        public string IE { get; set; }
        public string IEST { get; set; }
        public string IM { get; set; }
        public string CNAE { get; set; }

        /// <summary>
        /// Tax regime: 1 Simples Nacional, 2 Simples over the gross revenue limit, 3 normal, 4 MEI
        /// (the enum value is the code).
        /// </summary>
        public TNFeInfNFeEmitCRT CRT { get; set; }
    }

    [System.Serializable]
    [XmlType(IncludeInSchema = false, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeEmitItemChoiceType
    {
        CNPJ,
        CPF,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDest
    {
        /// <summary>
        /// CNPJ, CPF or foreign id (idEstrangeiro) of the recipient, as text; ItemElementName tells which.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlElement("idEstrangeiro", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public TNFeInfNFeDestItemChoiceType ItemElementName { get; set; }

        public string xNome { get; set; }
        public TEndereco enderDest { get; set; }
        /// <summary>
        /// 1 ICMS taxpayer, 2 exempt from registration, 9 not a taxpayer (the enum value is the code).
        /// </summary>
        public TNFeInfNFeDestIndIEDest indIEDest { get; set; }
        public string IE { get; set; }
        public string ISUF { get; set; }
        public string IM { get; set; }
        public string email { get; set; }
    }

    [System.Serializable]
    [XmlType(IncludeInSchema = false, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeDestItemChoiceType
    {
        CNPJ,
        CPF,
        idEstrangeiro,
    }

    /// <summary>
    /// Address of the issuer (enderEmit) or of the recipient (enderDest).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TEndereco
    {
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }
        public string cMun { get; set; }
        public string xMun { get; set; }
        public TUf UF { get; set; }
        public string CEP { get; set; }
        public string cPais { get; set; }
        public string xPais { get; set; }
        public string fone { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetProd
    {
        public string cProd { get; set; }
        public string cEAN { get; set; }
        public string cBarra { get; set; }
        public string xProd { get; set; }
        public string NCM { get; set; }
        public string CEST { get; set; }
        public TNFeInfNFeDetProdIndEscala indEscala { get; set; }

        [XmlIgnore]
        public bool indEscalaSpecified { get; set; }
        public string CNPJFab { get; set; }
        public string EXTIPI { get; set; }
        public string CFOP { get; set; }
        public string uCom { get; set; }
        public string qCom { get; set; }
        public string vUnCom { get; set; }
        public string vProd { get; set; }
        public string cEANTrib { get; set; }
        public string cBarraTrib { get; set; }
        public string uTrib { get; set; }
        public string qTrib { get; set; }
        public string vUnTrib { get; set; }
        public string vFrete { get; set; }
        public string vSeg { get; set; }
        public string vDesc { get; set; }
        public string vOutro { get; set; }

        /// <summary>
        /// 0 the item's value does not make up the invoice total, 1 it does.
        /// </summary>
        public TNFeInfNFeDetProdIndTot indTot { get; set; }
        public string xPed { get; set; }
        public string nItemPed { get; set; }
        public string nFCI { get; set; }
    }

    /// <summary>
    /// S produced at relevant scale, N not.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeDetProdIndEscala
    {
        S,
        N,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeDetProdIndTot
    {
        [XmlEnum("0")] Item0 = 0,
        [XmlEnum("1")] Item1 = 1,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTotal
    {
        public TNFeInfNFeTotalICMSTot ICMSTot { get; set; }
        public TNFeInfNFeTotalISSQNtot ISSQNtot { get; set; }
        public TNFeInfNFeTotalRetTrib retTrib { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTotalICMSTot
    {
        public string vBC { get; set; }
        public string vICMS { get; set; }
        public string vICMSDeson { get; set; }
        public string vFCPUFDest { get; set; }
        public string vICMSUFDest { get; set; }
        public string vICMSUFRemet { get; set; }
        public string vFCP { get; set; }
        public string vBCST { get; set; }
        public string vST { get; set; }
        public string vFCPST { get; set; }
        public string vFCPSTRet { get; set; }
        public string vProd { get; set; }
        public string vFrete { get; set; }
        public string vSeg { get; set; }
        public string vDesc { get; set; }
        public string vII { get; set; }
        public string vIPI { get; set; }
        public string vIPIDevol { get; set; }
        public string vPIS { get; set; }
        public string vCOFINS { get; set; }
        public string vOutro { get; set; }
        public string vNF { get; set; }
        public string vTotTrib { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTotalISSQNtot
    {
        public string vServ { get; set; }
        public string vBC { get; set; }
        public string vISS { get; set; }
        public string vPIS { get; set; }
        public string vCOFINS { get; set; }
        public string dCompet { get; set; }
        public string vDeducao { get; set; }
        public string vOutro { get; set; }
        public string vDescIncond { get; set; }
        public string vDescCond { get; set; }
        public string vISSRet { get; set; }
        /// <summary>
        /// Special tax regime of the ISSQN (the enum value is the code).
        /// </summary>
        public TNFeInfNFeTotalISSQNtotCRegTrib cRegTrib { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTotalRetTrib
    {
        public string vRetPIS { get; set; }
        public string vRetCOFINS { get; set; }
        public string vRetCSLL { get; set; }
        public string vBCIRRF { get; set; }
        public string vIRRF { get; set; }
        public string vBCRetPrev { get; set; }
        public string vRetPrev { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeInfAdic
    {
        public string infAdFisco { get; set; }
        public string infCpl { get; set; }

        [XmlElement("obsCont")]
        public TNFeInfNFeInfAdicObsCont[] obsCont { get; set; }

        [XmlElement("obsFisco")]
        public TNFeInfNFeInfAdicObsFisco[] obsFisco { get; set; }
    }

    /// <summary>
    /// A field/text pair for the taxpayer's use: xCampo is an attribute, xTexto an element.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeInfAdicObsCont
    {
        public string xTexto { get; set; }

        [XmlAttribute]
        public string xCampo { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeInfAdicObsFisco
    {
        public string xTexto { get; set; }

        [XmlAttribute]
        public string xCampo { get; set; }
    }

    /// <summary>
    /// protNFe: the authorisation protocol returned by the tax office.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TProtNFe
    {
        public TProtNFeInfProt infProt { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TProtNFeInfProt
    {
        public string tpAmb { get; set; }
        public string verAplic { get; set; }
        public string chNFe { get; set; }

        /// <summary>
        /// Date and time of receipt, as text (AAAA-MM-DDThh:mm:ssTZD).
        /// </summary>
        public string dhRecbto { get; set; }
        public string nProt { get; set; }
        public string digVal { get; set; }

        /// <summary>
        /// Status code: 100 authorised; 301, 302 and 303 use denied.
        /// </summary>
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string cMsg { get; set; }
        public string xMsg { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    /// <summary>
    /// A pickup or delivery location (TLocal).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TLocal
    {
        /// <summary>
        /// The CNPJ or CPF of the location, as text.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public TLocalItemChoiceType ItemElementName { get; set; }

        public string xNome { get; set; }
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }
        public string cMun { get; set; }
        public string xMun { get; set; }
        public TUf UF { get; set; }
        public string CEP { get; set; }
        public string cPais { get; set; }
        public string xPais { get; set; }
        public string fone { get; set; }
        public string email { get; set; }
        public string IE { get; set; }
    }

    [System.Serializable]
    [XmlType(IncludeInSchema = false, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TLocalItemChoiceType
    {
        CNPJ,
        CPF,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTransp
    {
        /// <summary>
        /// 0 issuer, 1 recipient, 2 third party, 3 own sender, 4 own recipient, 9 no freight.
        /// </summary>
        public MelveLin.DTO.Models.Faturamento.ModalidadeFrete modFrete { get; set; }

        public TNFeInfNFeTranspTransporta transporta { get; set; }

        public TNFeInfNFeTranspRetTransp retTransp { get; set; }

        [XmlElement("vol")]
        public TNFeInfNFeTranspVol[] vol { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTranspTransporta
    {
        public string xEnder { get; set; }
        public string xMun { get; set; }
    }

    /// <summary>
    /// ICMS withheld on the transport service.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTranspRetTransp
    {
        public string vServ { get; set; }
        public string vBCRet { get; set; }
        public string cMunFG { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTranspVol
    {
        public string qVol { get; set; }
        public string pesoL { get; set; }
        public string pesoB { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeExporta
    {
        /// <summary>
        /// State where the goods leave the country.
        /// </summary>
        public TUf UFSaidaPais { get; set; }

        public string xLocExporta { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPISST
    {
        public string vPIS { get; set; }

        /// <summary>
        /// 0 the PIS ST does not add to the invoice total, 1 it does.
        /// </summary>
        public string indSomaPISST { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINSST
    {
        public string vCOFINS { get; set; }

        /// <summary>
        /// 0 the COFINS ST does not add to the invoice total, 1 it does.
        /// </summary>
        public string indSomaCOFINSST { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoDevol
    {
        /// <summary>
        /// Percentage of the goods returned.
        /// </summary>
        public string pDevol { get; set; }

        public TNFeInfNFeDetImpostoDevolIPI IPI { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoDevolIPI
    {
        public string vIPIDevol { get; set; }
    }

    /// <summary>
    /// IBGE state codes; each value is the code.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TCodUfIBGE
    {
        [XmlEnum("11")] Item11 = 11,
        [XmlEnum("12")] Item12 = 12,
        [XmlEnum("13")] Item13 = 13,
        [XmlEnum("14")] Item14 = 14,
        [XmlEnum("15")] Item15 = 15,
        [XmlEnum("16")] Item16 = 16,
        [XmlEnum("17")] Item17 = 17,
        [XmlEnum("21")] Item21 = 21,
        [XmlEnum("22")] Item22 = 22,
        [XmlEnum("23")] Item23 = 23,
        [XmlEnum("24")] Item24 = 24,
        [XmlEnum("25")] Item25 = 25,
        [XmlEnum("26")] Item26 = 26,
        [XmlEnum("27")] Item27 = 27,
        [XmlEnum("28")] Item28 = 28,
        [XmlEnum("29")] Item29 = 29,
        [XmlEnum("31")] Item31 = 31,
        [XmlEnum("32")] Item32 = 32,
        [XmlEnum("33")] Item33 = 33,
        [XmlEnum("35")] Item35 = 35,
        [XmlEnum("41")] Item41 = 41,
        [XmlEnum("42")] Item42 = 42,
        [XmlEnum("43")] Item43 = 43,
        [XmlEnum("50")] Item50 = 50,
        [XmlEnum("51")] Item51 = 51,
        [XmlEnum("52")] Item52 = 52,
        [XmlEnum("53")] Item53 = 53,
    }

    /// <summary>
    /// Destination of the operation.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeIdDest
    {
        [XmlEnum("1")] Item1 = 1,
        [XmlEnum("2")] Item2 = 2,
        [XmlEnum("3")] Item3 = 3,
    }

    /// <summary>
    /// Final consumer flag.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeIndFinal
    {
        [XmlEnum("0")] Item0 = 0,
        [XmlEnum("1")] Item1 = 1,
    }

    /// <summary>
    /// Buyer presence.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeIndPres
    {
        [XmlEnum("0")] Item0 = 0,
        [XmlEnum("1")] Item1 = 1,
        [XmlEnum("2")] Item2 = 2,
        [XmlEnum("3")] Item3 = 3,
        [XmlEnum("4")] Item4 = 4,
        [XmlEnum("5")] Item5 = 5,
        [XmlEnum("9")] Item9 = 9,
    }

    /// <summary>
    /// Tax regime of the issuer.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeEmitCRT
    {
        [XmlEnum("1")] Item1 = 1,
        [XmlEnum("2")] Item2 = 2,
        [XmlEnum("3")] Item3 = 3,
        [XmlEnum("4")] Item4 = 4,
    }

    /// <summary>
    /// State registration situation of the recipient.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeDestIndIEDest
    {
        [XmlEnum("1")] Item1 = 1,
        [XmlEnum("2")] Item2 = 2,
        [XmlEnum("9")] Item9 = 9,
    }

    /// <summary>
    /// Special ISSQN tax regime.
    /// </summary>
    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeTotalISSQNtotCRegTrib
    {
        [XmlEnum("1")] Item1 = 1,
        [XmlEnum("2")] Item2 = 2,
        [XmlEnum("3")] Item3 = 3,
        [XmlEnum("4")] Item4 = 4,
        [XmlEnum("5")] Item5 = 5,
        [XmlEnum("6")] Item6 = 6,
    }

    /// <summary>
    /// Address of the issuer (TEnderEmi): the country is always Brazil.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TEnderEmi
    {
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }
        public string cMun { get; set; }
        public string xMun { get; set; }
        public TUf UF { get; set; }
        public string CEP { get; set; }
        public TEnderEmiCPais cPais { get; set; }
        public TEnderEmiXPais xPais { get; set; }
        public string fone { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEnderEmiCPais
    {
        [XmlEnum("1058")] Item1058 = 1058,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEnderEmiXPais
    {
        Brasil,
        BRASIL,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeAutXML
    {
        /// <summary>
        /// The CNPJ or CPF allowed, as text.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public TNFeInfNFeAutXMLItemChoiceType ItemElementName { get; set; }
    }

    [System.Serializable]
    [XmlType(IncludeInSchema = false, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeAutXMLItemChoiceType
    {
        CNPJ,
        CPF,
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCompra
    {
        public string xNEmp { get; set; }
        public string xPed { get; set; }
        public string xCont { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeInfIntermed
    {
        public string CNPJ { get; set; }
        public string idCadIntTran { get; set; }
    }

    /// <summary>
    /// Technical contact (TInfRespTec); the CSRT hash stays as the text of the file.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TInfRespTec
    {
        public string CNPJ { get; set; }
        public string xContato { get; set; }
        public string email { get; set; }
        public string fone { get; set; }
        public string idCSRT { get; set; }
        public string hashCSRT { get; set; }
    }
}
