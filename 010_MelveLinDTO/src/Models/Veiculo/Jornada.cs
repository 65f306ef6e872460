using System;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Reservation working hours of a branch (VEI_PARAMETRO.JORNADA_RES_INI/FIM, or the Saturday
    /// columns); only the hour and minute are used.
    /// </summary>
    public class Jornada
    {
        public DateTime HorarioInicial { get; set; }
        public DateTime HorarioFinal { get; set; }
    }
}
