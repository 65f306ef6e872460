/*
 * Declares an empty class, so an instance carries no values.
 */
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaOsEnviarPecaBaseModel
    {
    }
}
