/*
 * Extends ObtemDadosOfiServicoOsPadrao with grid rows of default service-order services. The
 * change request pairs one old row with the full new request.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class IncluirServicosPadraoRequest : ObtemDadosOfiServicoOsPadrao
    {
        public List<DadosServicoPadrao> DadosObtidosGrid {  get; set; }
    }

    public class AlteraOfiServicoOsPadrao
    {
        public DadosServicoPadrao DadosAntigos { get; set; }
        public IncluirServicosPadraoRequest DadosAtualizados {  get; set; }
    }
}
