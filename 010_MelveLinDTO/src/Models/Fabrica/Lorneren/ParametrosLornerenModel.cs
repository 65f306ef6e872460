/*
 * Declares an empty class with no properties to carry.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ParametrosLornerenModel
    {
    }
}
