/*
 * Describes the XML shape of an AddMaintenanceOrderRequest for XmlSerializer, plus a row shape for
 * a selected order. The request nests MaintenanceOrders, then one MaintenanceOrder holding a
 * header, a MaintenanceOrderJobs wrapper with its job list, and a Username. ScaWhiApuracaoXmlModel
 * wraps the request in a public field, and ScaOSSelecionadaResult stands apart with three
 * column-named values.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    [XmlRoot(ElementName = "MaintenanceOrderJobs")]
    public class ScaWhiMaintenanceOrderJobs
    {

        /// <summary>
        /// Only this element and MaintenanceOrderHeader set the WHIService v2 namespace explicitly,
        /// so a change to that namespace has to be made in both attributes.
        /// </summary>
        [XmlElement(ElementName = "MaintenanceOrderJob", Namespace = "http://xmlns.scania.com/WHIService/v2")]
        public List<ScaWhiMaintenanceOrderJob>? MaintenanceOrderJob { get; set; }
    }

    /// <summary>
    /// XmlRoot here and on the other nested types applies only when that type is serialized on its
    /// own; as a member, the XmlElement name on the parent property is used.
    /// </summary>
    [XmlRoot(ElementName = "MaintenanceOrder")]
    public class ScaWhiMaintenanceOrder
    {

        [XmlElement(ElementName = "MaintenanceOrderHeader", Namespace = "http://xmlns.scania.com/WHIService/v2")]
        public ScaWhiMaintenanceOrderHeader? MaintenanceOrderHeader { get; set; }

        [XmlElement(ElementName = "MaintenanceOrderJobs")]
        public ScaWhiMaintenanceOrderJobs? MaintenanceOrderJobs { get; set; }

        [XmlElement(ElementName = "Username")]
        public string? Username { get; set; }
    }

    [XmlRoot(ElementName = "MaintenanceOrders")]
    public class ScaWhiMaintenanceOrders
    {

        /// <summary>
        /// Holds one MaintenanceOrder, not a list, so a request built from this type carries a
        /// single order.
        /// </summary>
        [XmlElement(ElementName = "MaintenanceOrder")]
        public ScaWhiMaintenanceOrder? MaintenanceOrder { get; set; }
    }

    [XmlRoot(ElementName = "AddMaintenanceOrderRequest", Namespace = "", DataType = "")]
    public class ScaWhiAddMaintenanceOrderRequest
    {

        [XmlElement(ElementName = "MaintenanceOrders")]
        public ScaWhiMaintenanceOrders? MaintenanceOrders { get; set; }
    }

    public class ScaWhiApuracaoXmlModel
    {
        public ScaWhiAddMaintenanceOrderRequest? AddMaintenanceOrderRequest;
    }

    public class ScaOSSelecionadaResult
    {
        [Required]
        [Column("DATA_HORA")]
        public DateTime DataHora { get; set; }
        /// <summary>
        /// This is the only member without Required and may be null.
        /// </summary>
        [Column("NUMERO_OS")]
        public int? NumeroOs { get; set; }
        [Required]
        [Column("MOVIMENTO")]
        public char? Movimento { get; set; }
    }
}
