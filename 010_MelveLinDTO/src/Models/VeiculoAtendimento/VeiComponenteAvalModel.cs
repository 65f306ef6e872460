/*
 * Adds nothing to its base, so it carries the same two validated columns.
 */
namespace MelveLin.DTO.Models.VeiculoAtendimento
{
    public class VeiComponenteAvalModel : VeiComponenteAvalBaseModel
    {
    }
}
