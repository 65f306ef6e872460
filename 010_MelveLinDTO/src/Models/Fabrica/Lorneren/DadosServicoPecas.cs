/*
 * Bundles lists of requested services, requested parts and service order numbers; none of the
 * three lists is created here.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class DadosServicoPecas
    {
        public List<ServicoSolicitado> DadosServico { get; set; }
        public List<PecasSolicitadas> DadosPecas { get; set; }
        public List<OrdemServicoAux> DadosOS { get; set; }
    }
}
