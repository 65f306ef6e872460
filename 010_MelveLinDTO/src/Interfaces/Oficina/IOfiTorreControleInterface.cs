/*
 * Declares one calculation of a mechanic's real hours between two date-times, returned as a
 * double.
 */
using System;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOfiTorreControleInterface
    {
        double CalculaHoraReal(int empresa, int revenda, decimal codigoMecanico,
            DateTime horaInicial, DateTime horaFinal);
    }
}
