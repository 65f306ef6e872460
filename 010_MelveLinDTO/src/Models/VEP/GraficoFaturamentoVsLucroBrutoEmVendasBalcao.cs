/*
 * Counter sales as two charts: gross-profit percentage and revenue.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Models.VEP;

public class GraficoFaturamentoVsLucroBrutoEmVendasBalcao
{
    public EstruturaGrafico PercentualLucroBruto { get; set; }
    public EstruturaGrafico GraficoFaturamento { get; set; }
}
