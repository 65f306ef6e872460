/*
 * Maps the vehicle group of a Brazilian NF-e electronic invoice XML ("veicProd") to an object
 * through XmlSerializer. Each XML element, root included, is bound by name and namespace to one
 * string property. Every element is read and written as its raw text, so these properties carry no
 * type conversion or value check.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// The root and every child use the same NF-e namespace. An element in another namespace, or
    /// with none, does not bind, and its property stays null.
    /// </summary>
    [XmlRoot(ElementName = "veicProd", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class VeicProd
    {
        /// <summary>
        /// XmlSerializer omits an element whose string is null. Any value that is set is written
        /// exactly as stored, so padding or number format must already match before serializing.
        /// </summary>
        [XmlElement(ElementName = "tpOp", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string TpOp { get; set; }

        [XmlElement(ElementName = "chassi", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string Chassi { get; set; }

        [XmlElement(ElementName = "cCor", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string CCor { get; set; }

        [XmlElement(ElementName = "xCor", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string XCor { get; set; }

        [XmlElement(ElementName = "pot", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string Pot { get; set; }

        [XmlElement(ElementName = "cilin", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string Cilin { get; set; }

        [XmlElement(ElementName = "pesoL", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string PesoL { get; set; }

        [XmlElement(ElementName = "pesoB", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string PesoB { get; set; }

        [XmlElement(ElementName = "nSerie", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string NSerie { get; set; }

        [XmlElement(ElementName = "tpComb", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string TpComb { get; set; }

        [XmlElement(ElementName = "nMotor", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string NMotor { get; set; }

        /// <summary>
        /// XML names are case-sensitive, so "CMT" and "VIN" bind only in upper case; "vin" would be
        /// ignored.
        /// </summary>
        [XmlElement(ElementName = "CMT", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string CMT { get; set; }

        [XmlElement(ElementName = "dist", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string Dist { get; set; }

        [XmlElement(ElementName = "anoMod", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string AnoMod { get; set; }

        [XmlElement(ElementName = "anoFab", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string AnoFab { get; set; }

        [XmlElement(ElementName = "tpPint", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string TpPint { get; set; }

        [XmlElement(ElementName = "tpVeic", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string TpVeic { get; set; }

        [XmlElement(ElementName = "espVeic", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string EspVeic { get; set; }

        [XmlElement(ElementName = "VIN", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string VIN { get; set; }

        [XmlElement(ElementName = "condVeic", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string CondVeic { get; set; }

        [XmlElement(ElementName = "cMod", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string CMod { get; set; }

        [XmlElement(ElementName = "cCorDENATRAN", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string CCorDENATRAN { get; set; }

        [XmlElement(ElementName = "lota", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string Lota { get; set; }

        /// <summary>
        /// No Order is set on any element, so on output the element order follows the order of the
        /// properties in this class. Moving a property changes the XML it produces.
        /// </summary>
        [XmlElement(ElementName = "tpRest", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public string TpRest { get; set; }

    }
}
