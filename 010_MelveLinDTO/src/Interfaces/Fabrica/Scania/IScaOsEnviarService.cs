/*
 * Adds a service order request to the send queue and returns a bool.
 */
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Interfaces.Fabrica.Scania
{
    public interface IScaOsEnviarService
    {
        bool GravaFilaOSEnviar(ScaOsEnviarRequest request, IDbTransaction transaction = null);
    }
}
