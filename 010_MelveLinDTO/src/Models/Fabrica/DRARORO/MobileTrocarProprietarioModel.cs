/*
 * Declares a model with no members, so it carries no data.
 */
namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class MobileTrocarProprietarioModel
    {
    }
}
