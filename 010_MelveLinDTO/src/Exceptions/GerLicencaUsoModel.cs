/*
 * Declares GerLicencaUsoModel with no members of its own.
 */
namespace MelveLin.DTO.Exceptions
{
    public class GerLicencaUsoModel
    {
    }
}
