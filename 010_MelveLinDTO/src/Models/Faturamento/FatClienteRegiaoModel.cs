/*
 * Adds no members, so it carries only the FatClienteRegiaoBaseModel fields.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteRegiaoModel : FatClienteRegiaoBaseModel
    {
    }
}
