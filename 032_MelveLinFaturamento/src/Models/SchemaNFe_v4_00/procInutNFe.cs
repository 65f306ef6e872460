using System.Xml.Serialization;

namespace MelveLin.Faturamento.Models.SchemaNFe_v4_00.procInutNFe
{
    // Classes of the NF-e 4.00 number-voiding file (ProcInutNFe, leiaute procInutNFe_v4.00.xsd), in
    // the form xsd.exe gives them. Only the parts of the layout that the billing code reads are
    // declared; the XmlSerializer skips the other elements of a file.

    /// <summary>
    /// ProcInutNFe: the voiding request together with the tax office's answer.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("ProcInutNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class TProcInutNFe
    {
        public TRetInutNFe retInutNFe { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TRetInutNFe
    {
        public TRetInutNFeInfInut infInut { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    [System.Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TRetInutNFeInfInut
    {
        public string xMotivo { get; set; }

        /// <summary>
        /// Two-digit year of the voided numbers.
        /// </summary>
        public string ano { get; set; }

        public string CNPJ { get; set; }

        public TMod mod { get; set; }

        public string serie { get; set; }

        public string nNFIni { get; set; }

        public string nNFFin { get; set; }

        public string dhRecbto { get; set; }

        public string nProt { get; set; }
    }

    /// <summary>
    /// Model of the fiscal document: 55 (NF-e) or 65 (NFC-e).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TMod
    {
        [XmlEnum("55")]
        Item55,

        [XmlEnum("65")]
        Item65,
    }
}
