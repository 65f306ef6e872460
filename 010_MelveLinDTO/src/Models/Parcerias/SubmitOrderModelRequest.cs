/*
 * Root of an order submission request: a sender/target header plus the order data.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderModelRequest
    {
        public SubmitOrderRequestHeader Header { get; set; }
        public SubmitOrderRequestDataArea DataArea { get; set; }
    }

}
