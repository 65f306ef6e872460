/*
 * Declares ExecutaEnvioWHI, taking a menu number and a counter; its body holds no statements.
 */
namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaWHIEnvioOSService
    {

          public void ExecutaEnvioWHI(int menu, int contador) {

        }

    }
}
