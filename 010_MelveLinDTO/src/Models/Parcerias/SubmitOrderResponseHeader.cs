/*
 * Reports the outcome status of an order submission together with a description of its return
 * code.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderResponseHeader
    {
        public string Status { get; set; }
        public string ReturnCodeDescription { get; set; }
    }
}
