/*
 * Declares an empty class with no members and no ControllerBase base type.
 */
namespace MelveLin.Controllers.Pecas.Cadastros
{
    public class BaseController
    {
    }
}
