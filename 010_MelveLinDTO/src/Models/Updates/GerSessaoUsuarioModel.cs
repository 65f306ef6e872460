/*
 * Declares an internal class with no members, visible only inside this assembly.
 */
namespace MelveLin.DTO.Models.Updates
{
    internal class GerSessaoUsuarioModel
    {
    }
}
