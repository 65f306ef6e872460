/*
 * Tab and Leitura flag pairs for NroOs, TipoHora, TipoServico and the hour fields. The first two
 * pairs are plain bools that default to false, while the rest are nullable, so null stands for a
 * flag that was not set.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class BloqueiaCamposSegueServicosCdtMecanico
    {
        public bool NroOsTab { get; set; }
        public bool NroOsLeitura { get; set; }

        public bool TipoHoraTab { get; set; }

        public bool TipoHoraLeitura { get; set; }

        public bool? TipoServicoTab { get; set; }

        public bool? TipoServicoLeitura { get; set; }

        public bool? HoraCentesimalTab { get; set; }

        public bool? HoraCentesimalLeitura { get; set; }

        public bool? HoraTab { get; set; }

        public bool? HoraLeitura { get; set; }
    }
}
