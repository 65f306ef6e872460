/*
 * Names the sender of the order message and the target that receives it.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestHeader
    {
        public SubmitOrderRequestSender Sender { get; set; }
        public SubmitOrderRequestTarget Target { get; set; }
    }
}
