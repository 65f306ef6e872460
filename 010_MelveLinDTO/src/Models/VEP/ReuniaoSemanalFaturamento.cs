/*
 * Pairs a billing chart structure with its TabelaFaturamento figures.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Models.VEP
{
    public class ReuniaoSemanalFaturamento
    {
        public EstruturaGrafico Faturamento { get; set; }
        public TabelaFaturamento TabelaDeFaturamento { get; set; }
    }
}
