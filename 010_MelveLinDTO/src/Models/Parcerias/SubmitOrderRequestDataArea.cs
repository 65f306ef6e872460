/*
 * Groups the order header with its order line, and the order line holds the list of parts.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestDataArea
    {
        public SubmitOrderRequestOrderHeader OrderHeader { get; set; }
        public SubmitOrderRequestOrderLine OrderLine { get; set; }

    }
}
