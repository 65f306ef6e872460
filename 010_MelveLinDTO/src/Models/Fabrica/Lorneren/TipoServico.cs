/*
 * Holds the two service type codes TipoServicoRevisao and TipoServicoManutencao as ints.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class TipoServico
    {
        public int TipoServicoRevisao { get; set; }

        public int TipoServicoManutencao { get; set; }
    }
}
