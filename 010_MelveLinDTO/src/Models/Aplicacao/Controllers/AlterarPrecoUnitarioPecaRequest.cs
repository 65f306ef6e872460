/*
 * Declares no members, so an instance holds no data beyond its type.
 */
namespace MelveLin.DTO.Models.Aplicacao.Controllers
{
    public class AlterarPrecoUnitarioPecaRequest
    {
    }
}
