/*
 * Declares a class without members, so an instance holds nothing.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobFichaGerenciamentoModel
    {
    }
}
