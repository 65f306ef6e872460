/*
 * Declares a DTO with no members; its instances carry no data.
 */
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class warrantyDto
    {
    }
}
