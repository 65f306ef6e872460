/*
 * Base key of a discard-management movement: a long Id.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovGestDescarteBaseModel
    {
        public long Id { get; set; }
    }
}
