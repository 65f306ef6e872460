/*
 * Links the order to its integration, ERP and confirmation identifiers. Attribute1 and Attribute2
 * have no setters and always yield empty strings.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderResponseOrderDetails
    {
        public string Attribute2 { get => ""; }
        public string IntegrationId { get; set; }
        public string Attribute1 { get => ""; }
        public string OrderId { get; set; }
        public string ERPOrderId { get; set; }
        public string ConfirmationNumber { get; set; }
        public string ERPSystem { get; set; }
    }
}
