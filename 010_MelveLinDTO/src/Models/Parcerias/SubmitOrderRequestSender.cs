/*
 * Identifies the message, the service being called and the sending party of an order request.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestSender
    {
        public string MessageID { get; set; }
        public string ServiceName { get; set; }
        public string SenderID { get; set; }
    }
}
