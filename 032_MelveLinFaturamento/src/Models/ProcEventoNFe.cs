using System;
using System.Xml.Serialization;

namespace MelveLin.Faturamento.Models
{
    /// <summary>
    /// An NF-e event file (procEventoNFe, leiaute 1.00), as the fulfillment service sends the
    /// cancellation of a sale: the event (evento) and the tax office's answer. Only the elements
    /// the import reads are declared; the XmlSerializer skips the others.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("procEventoNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class ProcEventoNFe
    {
        [XmlElement("evento")]
        public EventoNFe Evento { get; set; }

        [XmlAttribute("versao")]
        public string Versao { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class EventoNFe
    {
        [XmlElement("infEvento")]
        public InfEventoNFe InfEvento { get; set; }

        [XmlAttribute("versao")]
        public string Versao { get; set; }
    }

    /// <summary>
    /// The event: author's CNPJ, the access key of the note, when it happened and its details.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class InfEventoNFe
    {
        [XmlElement("CNPJ")]
        public string CNPJ { get; set; }

        [XmlElement("chNFe")]
        public string ChNFe { get; set; }

        [XmlElement("dhEvento")]
        public DateTime DhEvento { get; set; }

        [XmlElement("tpEvento")]
        public string TpEvento { get; set; }

        [XmlElement("detEvento")]
        public DetEventoNFe DetEvento { get; set; }

        [XmlAttribute("Id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Details of a cancellation: the authorisation protocol cancelled and the justification.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class DetEventoNFe
    {
        [XmlElement("descEvento")]
        public string DescEvento { get; set; }

        [XmlElement("nProt")]
        public string NProt { get; set; }

        [XmlElement("xJust")]
        public string XJust { get; set; }

        [XmlAttribute("versao")]
        public string Versao { get; set; }
    }
}
