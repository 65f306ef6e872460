/*
 * Chart data for separation indicators: one chart of separations and one of inconsistent
 * separations, each with its list of separator ids.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Models.VEP.Response
{
    public class GraficoIndicadoresResponse
    {
        public EstruturaGrafico GraficoSeparadas { get; set; }
        public List<int> ListaIdSeparador { get; set; }
        public EstruturaGrafico GraficoSeparacoesInconsistentes { get; set; }
        public List<int> ListaIdSeparadorInconsistente { get; set; }
    }
}
