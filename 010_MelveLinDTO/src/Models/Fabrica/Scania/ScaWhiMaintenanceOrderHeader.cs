/*
 * Maps a maintenance-order XML document for XmlSerializer, with ScaWhiMaintenanceOrderHeader as
 * the root. The other classes describe nested elements such as facility, invoices, the item master
 * with registration, model and technical details, the party master with location, and also failure
 * containers and actual resources. Each XmlElement name must match the document's tag exactly,
 * including case, while the C# property names play no part in matching. Values are converted by
 * the property's type, so numeric and date elements must hold text that parses as that type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Root element of the document: deserialize with new
    /// XmlSerializer(typeof(ScaWhiMaintenanceOrderHeader)), and the top tag must be
    /// MaintenanceOrderHeader.
    /// </summary>
    [XmlRoot(ElementName = "MaintenanceOrderHeader")]
    public class ScaWhiMaintenanceOrderHeader
    {
        /// <summary>
        /// DateTime elements are read as xs:dateTime text, and an absent element leaves
        /// DateTime.MinValue.
        /// </summary>
        [XmlElement(ElementName = "ArrivalDate")]
        public DateTime ArrivalDate { get; set; }

        [XmlElement(ElementName = "CompletionDate")]
        public DateTime CompletionDate { get; set; }

        [XmlElement(ElementName = "CreationDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// The DMS identifiers and FreeTextDescription are plain strings, so an absent element
        /// leaves null.
        /// </summary>
        [XmlElement(ElementName = "DMSMaintenanceOrderID")]
        public string DMSMaintenanceOrderID { get; set; }

        [XmlElement(ElementName = "DMSUniqueExtensionID")]
        public string DMSUniqueExtensionID { get; set; }

        /// <summary>
        /// Numeric elements must hold parseable text: an empty DocumentID element fails
        /// deserialization, while an absent one leaves 0.
        /// </summary>
        [XmlElement(ElementName = "DocumentID")]
        public int DocumentID { get; set; }

        /// <summary>
        /// Nested element named Facility here; the name comes from this attribute, not from the
        /// XmlRoot on ScaWhiFacility.
        /// </summary>
        [XmlElement(ElementName = "Facility")]
        public ScaWhiFacility Facility { get; set; }

        [XmlElement(ElementName = "FreeTextDescription")]
        public string FreeTextDescription { get; set; }

        /// <summary>
        /// XmlElement on a list makes each ScaWhiInvoice a separate sibling Invoices element
        /// directly under the header, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "Invoices")]
        public List<ScaWhiInvoice> Invoices { get; set; }

        /// <summary>
        /// ItemMaster and PartyMaster are single nested objects, and an absent element leaves the
        /// property null.
        /// </summary>
        [XmlElement(ElementName = "ItemMaster")]
        public ScaWhiItemMaster ItemMaster { get; set; }

        [XmlElement(ElementName = "MaintenanceOrderStatus")]
        public string MaintenanceOrderStatus { get; set; }

        /// <summary>
        /// The meter reading and its unit are kept as text, unconverted.
        /// </summary>
        [XmlElement(ElementName = "MeterRecording")]
        public string MeterRecording { get; set; }

        [XmlElement(ElementName = "MeterRecordingUnit")]
        public string MeterRecordingUnit { get; set; }

        [XmlElement(ElementName = "ParentMaintenanceOrderNo")]
        public string ParentMaintenanceOrderNo { get; set; }

        [XmlElement(ElementName = "PartyMaster")]
        public ScaWhiPartyMaster PartyMaster { get; set; }

        /// <summary>
        /// Read as int, so the element must hold a whole number.
        /// </summary>
        [XmlElement(ElementName = "ScaniaAssistanceCase")]
        public int ScaniaAssistanceCase { get; set; }

        [XmlElement(ElementName = "SendingSystem")]
        public string SendingSystem { get; set; }
    }

    /// <summary>
    /// When this type is nested, its element name comes from the parent's property; XmlRoot applies
    /// only when it is serialized as the document root.
    /// </summary>
    [XmlRoot(ElementName = "Facility")]
    public class ScaWhiFacility
    {
        [XmlElement(ElementName = "Address")]
        public string Address { get; set; }

        [XmlElement(ElementName = "CityName")]
        public string CityName { get; set; }

        /// <summary>
        /// ID is a double while PostalCode and SISID are int, so each element must hold text that
        /// parses as that number type.
        /// </summary>
        [XmlElement(ElementName = "ID")]
        public double ID { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Numeric here, unlike the string PostalCode in ScaWhiLocation.
        /// </summary>
        [XmlElement(ElementName = "PostalCode")]
        public int PostalCode { get; set; }

        [XmlElement(ElementName = "SISID")]
        public int SISID { get; set; }
    }

    /// <summary>
    /// In the header's list these appear under the name Invoices, not Invoice.
    /// </summary>
    [XmlRoot(ElementName = "Invoice")]
    public class ScaWhiInvoice
    {
        [XmlElement(ElementName = "DebitInvoiceNo")]
        public string DebitInvoiceNo { get; set; }

        [XmlElement(ElementName = "InvoiceDate")]
        public DateTime InvoiceDate { get; set; }

        [XmlElement(ElementName = "InvoiceNo")]
        public string InvoiceNo { get; set; }

        /// <summary>
        /// Kept as raw text rather than bool, so any value in the document passes through
        /// unconverted.
        /// </summary>
        [XmlElement(ElementName = "IsCreditOrder")]
        public string IsCreditOrder { get; set; }
    }

    /// <summary>
    /// Nested in ItemMasterHeader; RegistrationDate follows the same xs:dateTime rule as the header
    /// dates.
    /// </summary>
    [XmlRoot(ElementName = "GovernmentalRegistration")]
    public class ScaWhiGovernmentalRegistration
    {
        [XmlElement(ElementName = "LicenceNo")]
        public string LicenceNo { get; set; }

        [XmlElement(ElementName = "RegistrationDate")]
        public DateTime RegistrationDate { get; set; }
    }

    [XmlRoot(ElementName = "ModelSpecification")]
    public class ScaWhiModelSpecification
    {
        [XmlElement(ElementName = "ChassisModel")]
        public string ChassisModel { get; set; }

        [XmlElement(ElementName = "Make")]
        public string Make { get; set; }

        [XmlElement(ElementName = "ProductType")]
        public string ProductType { get; set; }
    }

    [XmlRoot(ElementName = "TechnicalSpecification")]
    public class ScaWhiTechnicalSpecification
    {
        [XmlElement(ElementName = "EngineType")]
        public string EngineType { get; set; }
    }

    /// <summary>
    /// Vehicle identity data: a delivery date, engine and VIN numbers, and item IDs, plus the
    /// registration, model and technical sub-elements.
    /// </summary>
    [XmlRoot(ElementName = "ItemMasterHeader")]
    public class ScaWhiItemMasterHeader
    {
        [XmlElement(ElementName = "DeliveryDate")]
        public DateTime DeliveryDate { get; set; }

        [XmlElement(ElementName = "EngineNo")]
        public string EngineNo { get; set; }

        [XmlElement(ElementName = "GovernmentalRegistration")]
        public ScaWhiGovernmentalRegistration GovernmentalRegistration { get; set; }

        [XmlElement(ElementName = "ManufacturerItemID")]
        public string ManufacturerItemID { get; set; }

        [XmlElement(ElementName = "ModelSpecification")]
        public ScaWhiModelSpecification ModelSpecification { get; set; }

        [XmlElement(ElementName = "SupplierItemID")]
        public string SupplierItemID { get; set; }

        [XmlElement(ElementName = "TechnicalSpecification")]
        public ScaWhiTechnicalSpecification TechnicalSpecification { get; set; }

        [XmlElement(ElementName = "VINNo")]
        public string VINNo { get; set; }
    }

    /// <summary>
    /// Wraps a single ItemMasterHeader, giving the path ItemMaster/ItemMasterHeader under the
    /// header.
    /// </summary>
    [XmlRoot(ElementName = "ItemMaster")]
    public class ScaWhiItemMaster
    {
        [XmlElement(ElementName = "ItemMasterHeader")]
        public ScaWhiItemMasterHeader ItemMasterHeader { get; set; }
    }

    /// <summary>
    /// All address fields here are strings, so postal code text is kept as written.
    /// </summary>
    [XmlRoot(ElementName = "Location")]
    public class ScaWhiLocation
    {
        [XmlElement(ElementName = "Address")]
        public string Address { get; set; }

        [XmlElement(ElementName = "CityName")]
        public string CityName { get; set; }

        [XmlElement(ElementName = "CountryCode")]
        public string CountryCode { get; set; }

        [XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }
    }

    /// <summary>
    /// PartyID is its own element holding an inner ID element, so the path is PartyID/ID.
    /// </summary>
    [XmlRoot(ElementName = "PartyID")]
    public class ScaWhiPartyID
    {
        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }
    }

    /// <summary>
    /// Party details: a Location element, a Name, a PartyID wrapper around a string ID, and a type
    /// string.
    /// </summary>
    [XmlRoot(ElementName = "PartyMaster")]
    public class ScaWhiPartyMaster
    {
        [XmlElement(ElementName = "Location")]
        public ScaWhiLocation Location { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "PartyID")]
        public ScaWhiPartyID PartyID { get; set; }

        [XmlElement(ElementName = "PartyMasterType")]
        public string PartyMasterType { get; set; }
    }
    /// <summary>
    /// The codes of one failure, all kept as text.
    /// </summary>
    [XmlRoot(ElementName = "Failure")]
    public class ScaWhiFailure
    {
        [XmlElement(ElementName = "FailureCode")]
        public string FailureCode { get; set; }

        [XmlElement(ElementName = "LocationCode")]
        public string LocationCode { get; set; }

        [XmlElement(ElementName = "MaingroupBTI")]
        public string MaingroupBTI { get; set; }

        [XmlElement(ElementName = "RepairCode")]
        public string RepairCode { get; set; }

        [XmlElement(ElementName = "Sourcecode")]
        public string Sourcecode { get; set; }

        [XmlElement(ElementName = "SymptomCode")]
        public string SymptomCode { get; set; }
    }
    [XmlRoot(ElementName = "FaultCausingPart")]
    public class ScaWhiFaultCausingPart
    {
        [XmlElement(ElementName = "FaultCausingPartDescription")]
        public string FaultCausingPartDescription { get; set; }

        /// <summary>
        /// FaultCausingPartNo is int and FaultCausingPartSupplierID is double, so those elements
        /// must hold numeric text.
        /// </summary>
        [XmlElement(ElementName = "FaultCausingPartNo")]
        public int FaultCausingPartNo { get; set; }

        [XmlElement(ElementName = "FaultCausingPartSupplierID")]
        public double FaultCausingPartSupplierID { get; set; }

        [XmlElement(ElementName = "FaultCausingPartSupplierName")]
        public string FaultCausingPartSupplierName { get; set; }

        [XmlElement(ElementName = "FaultCausingPartType")]
        public string FaultCausingPartType { get; set; }
    }
    /// <summary>
    /// The claim numbers are int, while FailureNo and WarrantyIsApproved stay as text.
    /// </summary>
    [XmlRoot(ElementName = "WarrantyInfo")]
    public class ScaWhiWarrantyInfo
    {
        [XmlElement(ElementName = "ClaimFactoryNumber")]
        public int ClaimFactoryNumber { get; set; }

        [XmlElement(ElementName = "ClaimFactoryReconsiderationNumber")]
        public int ClaimFactoryReconsiderationNumber { get; set; }

        [XmlElement(ElementName = "FailureNo")]
        public string FailureNo { get; set; }

        [XmlElement(ElementName = "WarrantyIsApproved")]
        public string WarrantyIsApproved { get; set; }
    }
    /// <summary>
    /// Groups one failure with its causing part and warranty data.
    /// </summary>
    [XmlRoot(ElementName = "FailureContainer")]
    public class ScaWhiFailureContainer
    {
        [XmlElement(ElementName = "Failure")]
        public ScaWhiFailure Failure { get; set; }

        [XmlElement(ElementName = "FaultCausingPart")]
        public ScaWhiFaultCausingPart FaultCausingPart { get; set; }

        [XmlElement(ElementName = "WarrantyInfo")]
        public ScaWhiWarrantyInfo WarrantyInfo { get; set; }
    }

    /// <summary>
    /// Holds repeated FailureContainer elements directly inside one FailureContainers element; with
    /// XmlElement on the list there is no extra wrapper.
    /// </summary>
    [XmlRoot(ElementName = "FailureContainers")]
    public class ScaWhiFailureContainers
    {
        [XmlElement(ElementName = "FailureContainer")]
        public List<ScaWhiFailureContainer> FailureContainer { get; set; }
    }
    /// <summary>
    /// Every field is text, including Quantity and IsUsedPart, so no number or flag is parsed here.
    /// </summary>
    [XmlRoot(ElementName = "InventoryActual")]
    public class ScaWhiInventoryActual
    {
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }

        [XmlElement(ElementName = "IsUsedPart")]
        public string IsUsedPart { get; set; }

        [XmlElement(ElementName = "PartType")]
        public string PartType { get; set; }

        [XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }

        [XmlElement(ElementName = "Role")]
        public string Role { get; set; }

        [XmlElement(ElementName = "SupplierID")]
        public string SupplierID { get; set; }

        [XmlElement(ElementName = "SupplierName")]
        public string SupplierName { get; set; }
    }

    /// <summary>
    /// Pairs one InventoryActual element with one LabourActual element; the element name
    /// ActualRecources must match the document's spelling exactly.
    /// </summary>
    [XmlRoot(ElementName = "ActualRecources")]
    public class ScaWhiActualRecources
    {
        [XmlElement(ElementName = "InventoryActual")]
        public ScaWhiInventoryActual InventoryActual { get; set; }

        [XmlElement(ElementName = "LabourActual")]
        public ScaWhiLabourActual LabourActual { get; set; }
    }
}
