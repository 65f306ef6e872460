/*
 * Root of an order submission response: a status header plus order details.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderModelResponse
    {
        public SubmitOrderResponseHeader Header { get; set; }
        public SubmitOrderResponseDataArea DataArea { get; set; }
    }
}
