/*
 * Lists consultant time slots as strings, not parsed times.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Oficina;

public class ConsultorHorariosAgendaMelveLinResult
{
    public List<string> Horarios { get; set; }
}
