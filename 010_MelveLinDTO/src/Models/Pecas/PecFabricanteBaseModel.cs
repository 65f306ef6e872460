/*
 * Key of a manufacturer: its numeric code only.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecFabricanteBaseModel
    {
        public int CodigoFabricante { get; set; }
    }
}
