/*
 * Declares a class with no members, so its instances carry no data.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class AtendimentoBalcaoModel
    {
    }
}
