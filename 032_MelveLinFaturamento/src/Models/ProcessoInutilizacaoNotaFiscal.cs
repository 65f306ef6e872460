using System.Xml.Serialization;

namespace MelveLin.Faturamento.Models
{
    /// <summary>
    /// A number-voiding file of NF-e 4.00 as the fulfillment service sends it: the request
    /// (inutNFe) and, under retInutNFe, the web service's answer message (nfeResultMsg of
    /// NFeInutilizacao4) with the tax office's retInutNFe inside. Only the elements the import
    /// reads are declared; the XmlSerializer skips the others.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("ProcInutNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class ProcessoInutilizacaoNotaFiscal
    {
        [XmlElement("inutNFe")]
        public InutilizacaoNotaFiscal InutNFe { get; set; }

        [XmlElement("retInutNFe")]
        public RetornoInutilizacaoNotaFiscal RetInutNFe { get; set; }

        [XmlAttribute("versao")]
        public string Versao { get; set; }
    }

    /// <summary>
    /// The voiding request (inutNFe).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class InutilizacaoNotaFiscal
    {
        [XmlElement("infInut")]
        public InformacaoInutilizacaoNotaFiscal InfInut { get; set; }

        [XmlAttribute("versao")]
        public string Versao { get; set; }
    }

    /// <summary>
    /// The requested range: two-digit year, issuer, model, series and first and last numbers.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class InformacaoInutilizacaoNotaFiscal
    {
        [XmlElement("ano")]
        public string Ano { get; set; }

        [XmlElement("CNPJ")]
        public string CNPJ { get; set; }

        [XmlElement("mod")]
        public SchemaNFe_v4_00.procInutNFe.TMod Mod { get; set; }

        [XmlElement("serie")]
        public int Serie { get; set; }

        [XmlElement("nNFIni")]
        public long NNFIni { get; set; }

        [XmlElement("nNFFin")]
        public long NNFFin { get; set; }

        [XmlElement("xJust")]
        public string XJust { get; set; }

        [XmlAttribute("Id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// retInutNFe of the file: the web service's answer message.
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class RetornoInutilizacaoNotaFiscal
    {
        [XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")]
        public NfeResultMsgInutilizacao NfeResultMsg { get; set; }
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")]
    public class NfeResultMsgInutilizacao
    {
        [XmlElement("retInutNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public RetInutNFeConteudo RetInutNFeContent { get; set; }
    }

    /// <summary>
    /// The tax office's answer (retInutNFe).
    /// </summary>
    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class RetInutNFeConteudo
    {
        [XmlElement("infInut")]
        public RetInfInutConteudo InfInut { get; set; }

        [XmlAttribute("versao")]
        public string Versao { get; set; }
    }

    [System.Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class RetInfInutConteudo
    {
        [XmlElement("cStat")]
        public string CStat { get; set; }

        [XmlElement("xMotivo")]
        public string XMotivo { get; set; }

        [XmlElement("dhRecbto")]
        public string DhRecbto { get; set; }

        [XmlElement("nProt")]
        public string NProt { get; set; }
    }
}
