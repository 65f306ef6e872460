/*
 * Defines the object graph that XmlSerializer maps to and from a maintenance order job and its
 * nested elements. A job holds a MaintenanceOrderLines wrapper, which holds repeated
 * MaintenanceOrderLine elements. Each line in turn nests a contract, a package and an
 * InvoiceReferences wrapper of invoice splitters. Nearly every value is bound as a string, so text
 * such as dates, percentages, quantities and flags passes through unparsed, and any conversion is
 * left to callers. Labour actual entries are modeled as a separate flat record.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using iTextSharp.text;
using MelveLin.Utils;
using System.Xml;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// The XmlRoot name applies only when this class is the document root; when it is nested, the
    /// parent property's XmlElement name is what gets matched.
    /// </summary>
    [XmlRoot(ElementName = "Contract")]
    public class ScaWhiContract
    {

        [XmlElement(ElementName = "ContractTypeCode")]
        public string ContractTypeCode { get; set; }

        [XmlElement(ElementName = "ContractTypeDescription")]
        public string ContractTypeDescription { get; set; }

        [XmlElement(ElementName = "ContractTypeSubCode")]
        public string ContractTypeSubCode { get; set; }

        [XmlElement(ElementName = "IsRamasContract")]
        public string IsRamasContract { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceReferences")]
    public class ScaWhInvoiceReferences
    {

        /// <summary>
        /// Because XmlElement sits on a list, each item is written and read as a repeated sibling
        /// InvoiceSplitter element directly inside InvoiceReferences, with no extra wrapper element
        /// of its own.
        /// </summary>
        [XmlElement(ElementName = "InvoiceSplitter")]
        public List<ScaWhInvoiceSplitter> InvoiceSplitter { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceSplitter")]
    public class ScaWhInvoiceSplitter
    {

        [XmlElement(ElementName = "InvoiceNo")]
        public string InvoiceNo { get; set; }

        /// <summary>
        /// This is kept as raw text, so a value such as 50.5 is neither parsed nor range-checked
        /// here, and nothing checks that the splits of a line add up.
        /// </summary>
        [XmlElement(ElementName = "InvoiceSplitPercentage")]
        public string InvoiceSplitPercentage { get; set; }
    }

    [XmlRoot(ElementName = "Package")]
    public class ScaWhiPackage
    {

        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "PackageNo")]
        public string PackageNo { get; set; }

        [XmlElement(ElementName = "PackageTypeCode")]
        public string PackageTypeCode { get; set; }
    }

    [XmlRoot(ElementName = "MaintenanceOrderLine")]
    public class ScaWhiMaintenanceOrderLine
    {

        /// <summary>
        /// Element names are matched case-sensitively as spelled, so this name must stay exactly as
        /// written to bind to incoming documents.
        /// </summary>
        [XmlElement(ElementName = "ActualRecources")]
        public ScaWhiActualRecources ActualRecources { get; set; }

        /// <summary>
        /// This is held as a string, so no date format is enforced during deserialization.
        /// </summary>
        [XmlElement(ElementName = "CompletionDateTime")]
        public string CompletionDateTime { get; set; }

        [XmlElement(ElementName = "Contract")]
        public ScaWhiContract Contract { get; set; }

        [XmlElement(ElementName = "DMSMaintenanceOrderLineID")]
        public string DMSMaintenanceOrderLineID { get; set; }

        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "InvoiceReferences")]
        public ScaWhInvoiceReferences InvoiceReferences { get; set; }

        /// <summary>
        /// As a string rather than a bool, this accepts any text instead of only the xs:boolean
        /// forms true, false, 1 and 0.
        /// </summary>
        [XmlElement(ElementName = "IsWarranty")]
        public string IsWarranty { get; set; }

        [XmlElement(ElementName = "LineNo")]
        public string LineNo { get; set; }

        [XmlElement(ElementName = "Package")]
        public ScaWhiPackage Package { get; set; }

        [XmlElement(ElementName = "PayerTypeCode")]
        public string PayerTypeCode { get; set; }

        [XmlElement(ElementName = "PayerTypeDescription")]
        public string PayerTypeDescription { get; set; }

        [XmlElement(ElementName = "SequenceNo")]
        public string SequenceNo { get; set; }
    }

    [XmlRoot(ElementName = "LabourActual")]
    public class ScaWhiLabourActual
    {

        [XmlElement(ElementName = "FreetextDescription")]
        public string FreetextDescription { get; set; }

        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }

        [XmlElement(ElementName = "IDDescription")]
        public string IDDescription { get; set; }

        [XmlElement(ElementName = "LabourType")]
        public string LabourType { get; set; }

        /// <summary>
        /// All quantity fields are strings, so comparing actual, invoiced and standard amounts
        /// needs explicit parsing by the caller.
        /// </summary>
        [XmlElement(ElementName = "QuantityActual")]
        public string QuantityActual { get; set; }

        [XmlElement(ElementName = "QuantityInvoiced")]
        public string QuantityInvoiced { get; set; }

        [XmlElement(ElementName = "QuantityStandard")]
        public string QuantityStandard { get; set; }

        [XmlElement(ElementName = "QuantityUnit")]
        public string QuantityUnit { get; set; }
    }


    [XmlRoot(ElementName = "MaintenanceOrderLines")]
    public class ScaWhiMaintenanceOrderLines
    {

        /// <summary>
        /// This uses the same repeated-element pattern as the invoice splitter list.
        /// </summary>
        [XmlElement(ElementName = "MaintenanceOrderLine")]
        public List<ScaWhiMaintenanceOrderLine> MaintenanceOrderLine { get; set; }
    }

    [XmlRoot(ElementName = "MaintenanceOrderJob")]
    public class ScaWhiMaintenanceOrderJob
    {

        [XmlElement(ElementName = "BTICodeDescription")]
        public string BTICodeDescription { get; set; }

        [XmlElement(ElementName = "DMSMaintenanceOrderJobID")]
        public string DMSMaintenanceOrderJobID { get; set; }

        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "FailureContainers")]
        public ScaWhiFailureContainers FailureContainers { get; set; }

        /// <summary>
        /// JobNo is the one integer field. XmlSerializer parses its text as xs:int, so non-numeric
        /// or empty content makes Deserialize throw InvalidOperationException, while an absent
        /// element leaves it at 0.
        /// </summary>
        [XmlElement(ElementName = "JobNo")]
        public int JobNo { get; set; }

        [XmlElement(ElementName = "JobType")]
        public string JobType { get; set; }

        [XmlElement(ElementName = "JobTypeDescription")]
        public string JobTypeDescription { get; set; }

        [XmlElement(ElementName = "MainGroupBTICode")]
        public string MainGroupBTICode { get; set; }

        [XmlElement(ElementName = "MaintenanceOrderLines")]
        public ScaWhiMaintenanceOrderLines MaintenanceOrderLines { get; set; }

        [XmlElement(ElementName = "SubGroupBTICode")]
        public string SubGroupBTICode { get; set; }
    }
}
