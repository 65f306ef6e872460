/*
 * Holds the single identifier of the system that should receive the order.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestTarget
    {
        public string TargetID { get; set; }
    }
}
