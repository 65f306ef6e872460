/*
 * Returns start and end times as separate string lists.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Oficina;

public class ObterHorariosAgendaMelveLinResult
{
    public List<string> HorariosIni { get; set; }
    public List<string> HorariosFim { get; set; }
}
