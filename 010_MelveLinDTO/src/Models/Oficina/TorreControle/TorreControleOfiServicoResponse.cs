/*
 * Declares a class with no fields or properties, so an instance holds no state.
 */
namespace MelveLin.DTO.Models.Oficina.TorreControle
{
    public class TorreControleOfiServicoResponse
    {
    }
}
