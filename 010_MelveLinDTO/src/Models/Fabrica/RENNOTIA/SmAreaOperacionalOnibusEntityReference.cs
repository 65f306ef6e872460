/*
 * Empty class with no members, so it carries no data.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class SmAreaOperacionalOnibusEntityReference
    {
    }
}
