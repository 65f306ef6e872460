/*
 * Declares a class with no members, so an instance carries no data.
 */
namespace MelveLin.DTO.Models.Oficina.Checklist
{
    public class FiltroCheckListFichaSeguimentoAutoShopModel
    {
    }
}
