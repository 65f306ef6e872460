/*
 * Adds no members, so it holds exactly the FatClienteOrigemBaseModel fields.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteOrigemModel : FatClienteOrigemBaseModel
    {
    }
}
