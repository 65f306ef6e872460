/*
 * Liberado and Leitura flag pairs for the start and end times, each time in centesimal and plain
 * form, giving four pairs; BloquearCamposCdtPorMecanico inherits them.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class BloquearCamposHoraCdTPorMecanico
    {
        public bool HoraInicioCentesimalLiberado { get; set; }

        public bool HoraInicioCentesimalLeitura { get; set; }

        public bool HoraFimCentesimalLiberado { get; set; }

        public bool HoraFimCentesimalLeitura { get; set; }

        public bool HoraInicioLiberado { get; set; }

        public bool HoraInicioLeitura { get; set; }

        public bool HoraFimLiberado { get; set; }

        public bool HoraFimLeitura { get; set; }
    }
}
