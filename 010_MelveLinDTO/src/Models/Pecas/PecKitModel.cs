/*
 * A kit: nullable code, so it may be unset, and its description.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecKitModel
    {
        public int? Kit { get; set; }
        public string DesKit { get; set; }
    }
}
