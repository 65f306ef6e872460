namespace MelveLin.Faturamento.Models.Belrorix
{
    /// <summary>
    /// Marks the root of the document that XmlSerializer reads or writes. The root element is named
    /// infNFe and has no namespace, and AnonymousType keeps the type from being exposed as a named
    /// schema type. Each public read-write property becomes a child element with the same
    /// case-sensitive name, and elements are written in the order the properties are declared.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class infNFe
    {

        /// <summary>
        /// Every scalar backing field here is a string, so numbers and dates pass through exactly
        /// as text, with no parsing or checking. An element missing from the XML leaves its field
        /// null.
        /// </summary>
        private string numeroField;

        private string serieField;

        private string modeloField;

        /// <summary>
        /// The date is kept as text, so whatever format the source XML uses is kept as it is.
        /// Callers that need a DateTime must parse it themselves and handle a malformed value.
        /// </summary>
        private string dataField;

        private string cNPJField;

        private string cNPJ_EMITField;

        private string iE_EMITField;

        private string tpTransField;

        /// <summary>
        /// Holds the repeated item entries of this document. The nItem property shows how they map
        /// to XML.
        /// </summary>
        private infNFeNItem[] nItemField;

        private string chvNFeField;

        public string numero
        {
            get
            {
                return numeroField;
            }
            set
            {
                numeroField = value;
            }
        }

        public string serie
        {
            get
            {
                return serieField;
            }
            set
            {
                serieField = value;
            }
        }

        public string modelo
        {
            get
            {
                return modeloField;
            }
            set
            {
                modeloField = value;
            }
        }

        public string data
        {
            get
            {
                return dataField;
            }
            set
            {
                dataField = value;
            }
        }

        public string CNPJ
        {
            get
            {
                return cNPJField;
            }
            set
            {
                cNPJField = value;
            }
        }

        public string CNPJ_EMIT
        {
            get
            {
                return cNPJ_EMITField;
            }
            set
            {
                cNPJ_EMITField = value;
            }
        }

        public string IE_EMIT
        {
            get
            {
                return iE_EMITField;
            }
            set
            {
                iE_EMITField = value;
            }
        }

        public string tpTrans
        {
            get
            {
                return tpTransField;
            }
            set
            {
                tpTransField = value;
            }
        }

        /// <summary>
        /// XmlElement on an array flattens it: each entry is written as its own nItem element
        /// directly under infNFe, with no wrapping container element. On reading, every nItem child
        /// is collected into this array, and a null array writes no nItem elements at all.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("nItem")]
        public infNFeNItem[] nItem
        {
            get
            {
                return nItemField;
            }
            set
            {
                nItemField = value;
            }
        }

        /// <summary>
        /// The schema type is xs:integer, which has no upper bound. The value is held as a string
        /// and never converted to a number, so a value with more than the 19 digits that long can
        /// hold does not overflow.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string chvNFe
        {
            get
            {
                return chvNFeField;
            }
            set
            {
                chvNFeField = value;
            }
        }
    }

    /// <summary>
    /// One entry of the nItem list inside infNFe. Its child elements carry text values, and its
    /// position is given by the item attribute rather than by the order of the elements.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class infNFeNItem
    {

        private string cProdField;

        /// <summary>
        /// Cost and stock figures are strings, so decimal separators and precision stay exactly as
        /// in the source XML. Converting them means choosing a culture, because "1,5" and "1.5"
        /// parse differently under different cultures.
        /// </summary>
        private string vALOR_CUSTO_MEDIOField;

        private string eSTOQUE_ATUALField;

        private string cUSTO_ESTOQUE_ATUALField;

        /// <summary>
        /// This is a value type, so an nItem element with no item attribute deserializes with 0
        /// here. That cannot be told apart from an explicit item="0".
        /// </summary>
        private int itemField;

        public string cProd
        {
            get
            {
                return cProdField;
            }
            set
            {
                cProdField = value;
            }
        }

        public string VALOR_CUSTO_MEDIO
        {
            get
            {
                return vALOR_CUSTO_MEDIOField;
            }
            set
            {
                vALOR_CUSTO_MEDIOField = value;
            }
        }

        public string ESTOQUE_ATUAL
        {
            get
            {
                return eSTOQUE_ATUALField;
            }
            set
            {
                eSTOQUE_ATUALField = value;
            }
        }

        public string CUSTO_ESTOQUE_ATUAL
        {
            get
            {
                return cUSTO_ESTOQUE_ATUALField;
            }
            set
            {
                cUSTO_ESTOQUE_ATUALField = value;
            }
        }

        /// <summary>
        /// Serialized as an attribute of the nItem element, for example &lt;nItem item="3"&gt;, not
        /// as a child element. An attribute value that is not an integer makes deserialization
        /// throw.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int item
        {
            get
            {
                return itemField;
            }
            set
            {
                itemField = value;
            }
        }
    }

    /// <summary>
    /// Has no XmlRoot, so a serializer created directly for this type uses the class name
    /// InfSpedIde as the root element name, in the default namespace. It groups regExp entries
    /// under one CNPJ_FILIAL value.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InfSpedIde
    {

        private string cNPJ_FILIALField;

        private InfSpedIdeRegExp[] regExpField;

        /// <summary>
        /// byte limits this attribute to 0–255. An XML value such as 300 or -1 throws during
        /// deserialization instead of being truncated.
        /// </summary>
        private byte nItemField;

        public string CNPJ_FILIAL
        {
            get
            {
                return cNPJ_FILIALField;
            }
            set
            {
                cNPJ_FILIALField = value;
            }
        }

        /// <summary>
        /// Flattened in the same way as infNFe.nItem: each array entry becomes a sibling regExp
        /// element with no wrapper, and a null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("regExp")]
        public InfSpedIdeRegExp[] regExp
        {
            get
            {
                return regExpField;
            }
            set
            {
                regExpField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte nItem
        {
            get
            {
                return nItemField;
            }
            set
            {
                nItemField = value;
            }
        }
    }

    /// <summary>
    /// One regExp entry. Its numeric codes are nullable, so a missing element can be told apart
    /// from a zero. Its dates stay strings and pass through unchecked, and detExp nests a further
    /// list below each entry.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InfSpedIdeRegExp
    {

        /// <summary>
        /// Nullable, so a missing element stays null instead of 0. When the value is null,
        /// XmlSerializer writes the element with xsi:nil="true" rather than leaving it out.
        /// </summary>
        private int? indDocField;

        private string nroDEField;

        private string dtDEField;

        private int? natExpField;

        /// <summary>
        /// long holds values up to 9,223,372,036,854,775,807, where int stops at 2,147,483,647.
        /// Null is written with xsi:nil like the other nullable numbers.
        /// </summary>
        private long? nroREField;

        private string dtREField;

        private string chcEMBField;

        private string dtCHCField;

        private string dtAVBField;

        private int? tpCHCField;

        /// <summary>
        /// The property name sets the element name, not this field, so the XML must spell the
        /// element PAIS in capitals.
        /// </summary>
        private int? pAISField;

        private InfSpedIdeRegExpDetExp[] detExpField;

        /// <summary>
        /// A byte attribute on regExp, with the same 0–255 limit as InfSpedIde.nItem.
        /// </summary>
        private byte nItemField;

        /// <privacidade>
        /// 0 - Exportador
        /// 1 - Industria
        /// </privacidade>
        public int? indDoc
        {
            get
            {
                return indDocField;
            }
            set
            {
                indDocField = value;
            }
        }

        public string nroDE
        {
            get
            {
                return nroDEField;
            }
            set
            {
                nroDEField = value;
            }
        }

        public string dtDE
        {
            get
            {
                return dtDEField;
            }
            set
            {
                dtDEField = value;
            }
        }

        /// <privacidade>
        /// 0 - Venda ou compra no mercado externo
        /// 1 - Exportação direta ou venda para "trading"
        /// 2 - Exportação indireta 
        /// 3 - Venda através de armazém
        /// 4 - Venda para outro estabelecimento do mesmo fabricante – Venda intercompany
        /// 5 - Industrialização por encomenda
        /// 9 - Outras devoluções com fim específico de exportação
        /// </privacidade>
        public int? natExp
        {
            get
            {
                return natExpField;
            }
            set
            {
                natExpField = value;
            }
        }

        public long? nroRE
        {
            get
            {
                return nroREField;
            }
            set
            {
                nroREField = value;
            }
        }

        public string dtRE
        {
            get
            {
                return dtREField;
            }
            set
            {
                dtREField = value;
            }
        }

        public string chcEMB
        {
            get
            {
                return chcEMBField;
            }
            set
            {
                chcEMBField = value;
            }
        }

        public string dtCHC
        {
            get
            {
                return dtCHCField;
            }
            set
            {
                dtCHCField = value;
            }
        }

        public string dtAVB
        {
            get
            {
                return dtAVBField;
            }
            set
            {
                dtAVBField = value;
            }
        }

        /// <privacidade>
        /// [1] - Courier
        /// [2] - Marítimo – via área doméstica
        /// [3] - Marítimo – via ponto de fronteira terrestre do Brasil
        /// [4] - Marítimo - via aeroporto brasileiro, com transbordo em aeroporto de outro país
        /// [5] - Aéreo - via aeroporto brasileiro, com transbordo em aeroporto de outro país
        /// </privacidade>
        public int? tpCHC
        {
            get
            {
                return tpCHCField;
            }
            set
            {
                tpCHCField = value;
            }
        }

        /// <privacidade>
        /// Código do País de Destino da Exportação.Utilizar Tabela do BaCEN
        /// </privacidade>
        public int? PAIS
        {
            get
            {
                return pAISField;
            }
            set
            {
                pAISField = value;
            }
        }

        /// <summary>
        /// Each entry becomes a detExp element directly under regExp, with no wrapper. These
        /// elements are written after the other child elements because this is the last element
        /// property declared; nItem is an attribute and is placed on the opening tag.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("detExp")]
        public InfSpedIdeRegExpDetExp[] detExp
        {
            get
            {
                return detExpField;
            }
            set
            {
                detExpField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte nItem
        {
            get
            {
                return nItemField;
            }
            set
            {
                nItemField = value;
            }
        }
    }

    /// <summary>
    /// One detExp entry. Its own nItem attribute is an int, unlike the byte nItem attributes on
    /// regExp and InfSpedIde, so it accepts values above 255.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InfSpedIdeRegExpDetExp
    {

        private string codModField;

        private string serieField;

        /// <summary>
        /// long? like nroRE: null is written as an xsi:nil element. Element text that is not a
        /// whole number throws during deserialization.
        /// </summary>
        private long? numDocField;

        private string chvNFeField;

        private string dtDocField;

        private string codItemField;

        private int nItemField;

        public string codMod
        {
            get
            {
                return codModField;
            }
            set
            {
                codModField = value;
            }
        }

        public string serie
        {
            get
            {
                return serieField;
            }
            set
            {
                serieField = value;
            }
        }

        public long? numDoc
        {
            get
            {
                return numDocField;
            }
            set
            {
                numDocField = value;
            }
        }

        /// <summary>
        /// Uses the same xs:integer-as-string mapping as infNFe.chvNFe, so long digit sequences are
        /// never converted to a number or overflowed.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string chvNFe
        {
            get
            {
                return chvNFeField;
            }
            set
            {
                chvNFeField = value;
            }
        }

        public string dtDoc
        {
            get
            {
                return dtDocField;
            }
            set
            {
                dtDocField = value;
            }
        }

        public string codItem
        {
            get
            {
                return codItemField;
            }
            set
            {
                codItemField = value;
            }
        }

        /// <summary>
        /// An int attribute with a range up to 2,147,483,647. A missing attribute gives 0, the same
        /// as an explicit zero.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int nItem
        {
            get
            {
                return nItemField;
            }
            set
            {
                nItemField = value;
            }
        }
    }

}
