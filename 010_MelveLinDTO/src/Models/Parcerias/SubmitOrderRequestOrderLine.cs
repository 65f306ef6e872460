/*
 * Wraps the parts collection so that it nests under a PartNumbers element.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestOrderLine
    {
        public SubmitOrderRequestPartNumbers PartNumbers { get; set; }
    }
}
