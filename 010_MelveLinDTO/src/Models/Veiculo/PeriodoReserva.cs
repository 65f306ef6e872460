using System;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Start and end of a vehicle pre-reservation (VEI_PRE_RESERVA.DTA_RESERVA/DTA_FIM_RESERVA);
    /// the end is null while open.
    /// </summary>
    public class PeriodoReserva
    {
        public DateTime DtaReserva { get; set; }
        public DateTime? DtaFimReserva { get; set; }
    }
}
