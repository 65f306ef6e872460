/*
 * Maps an XML document whose root element is dataroot onto objects for XmlSerializer. Each STDTID
 * element under the root becomes one ServicoReflex, and each child element of STDTID fills the
 * property named in its XmlElement attribute. Every value stays as text, TIME and the P-prefixed
 * fields included, so any number parsing is left to the code that reads them.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    [XmlRoot("dataroot")]
    public class ScaArquivoReflexModel
    {
        /// <summary>
        /// XmlElement on a list makes the serializer read repeated STDTID elements sitting directly
        /// under dataroot, with no wrapping element around them.
        /// </summary>
        [XmlElement("STDTID")]
        public List<ServicoReflex> ListaServicos { get; set; }

    }

    /// <summary>
    /// Every property is a nullable string, so an element missing from an STDTID entry leaves its
    /// property null. Element names are matched case-sensitively, and child elements with no
    /// matching attribute are skipped rather than failing the read.
    /// </summary>
    public class ServicoReflex
    {
        [XmlElement("STDCODE")]
        public string? StdCode { get; set; }

        [XmlElement("LANGUAGE_CODE")]
        public string? LanguageCode { get; set; }

        [XmlElement("WORKOBJECT")]
        public string? WorkObject { get; set; }

        [XmlElement("WORKTYPE")]
        public string? WorkType { get; set; }

        [XmlElement("DESCR")]
        public string? Descr { get; set; }

        [XmlElement("VARIANT")]
        public string? Variant { get; set; }

        [XmlElement("TIMETYPE")]
        public string? TimeType { get; set; }

        [XmlElement("ECC_KATEGORY")]
        public string? EccKategory { get; set; }

        [XmlElement("TIME")]
        public string? Time { get; set; }

        [XmlElement("TU")]
        public string? Tu { get; set; }

        [XmlElement("PU")]
        public string? Pu { get; set; }

        [XmlElement("INVOICE_TEXT")]
        public string? InvoiceText { get; set; }

        [XmlElement("COMPONENT_CODE")]
        public string? ComponentCode { get; set; }

        [XmlElement("P3TRUCK")]
        public string? P3Truck { get; set; }

        [XmlElement("P3BUS")]
        public string? P3Bus { get; set; }

        [XmlElement("P4TRUCK")]
        public string? P4Truck { get; set; }

        [XmlElement("P4BUS")]
        public string? P4Bus { get; set; }

        [XmlElement("P5TRUCK")]
        public string? P5Truck { get; set; }

        [XmlElement("P5BUS")]
        public string? P5Bus { get; set; }

        [XmlElement("P6TRUCK")]
        public string? P6Truck { get; set; }

        [XmlElement("P6BUS")]
        public string? P6Bus { get; set; }

        [XmlElement("P4IM")]
        public string? P4Im { get; set; }

        [XmlElement("P5IM")]
        public string? P5Im { get; set; }

        [XmlElement("P6IM")]
        public string? P6Im { get; set; }
    }
}
