/*
 * Declares an empty class, so a response instance holds no values.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class DetalhesReclamacaoClaraResponse
    {
    }
}
