/*
 * Holds only a warrantyType text value for one travel entry.
 */
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class travelDto
    {
        public string warrantyType { get; set; }
    }
}
