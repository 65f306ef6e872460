/*
 * Declares no members, so an instance carries no values.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class AlteraRegistrosApsToyParametroRequest
    {
    }
}
