/*
 * Adds an optional DataHoraSistema, NroOs, and start and end times in both TimeSpan and centesimal
 * form to the inherited Data and Mecanico filter. Every added field is nullable.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FiltroDataCdtMecanicoModel : FiltroManutencaoCdtMecanicoModel
    {
        public DateTime? DataHoraSistema { get; set; }

        public int? NroOs { get; set; }

        public TimeSpan? HoraInicial { get; set; }

        public double? HoraInicialCentesimal { get; set; }

        public TimeSpan? HoraFinal { get; set; }

        public double? HoraFinalCentesimal { get; set; }

    }
}
