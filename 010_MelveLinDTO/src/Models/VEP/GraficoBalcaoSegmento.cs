/*
 * Counter sales by segment as two charts, twelve months and current month, each paired with its
 * own list of slice identifiers; unlike the series models, these lists start null.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.VEP
{
    public class GraficoBalcaoSegmento
    {
        public EstruturaGrafico BalcaoSegmentoDozeMeses { get; set; }

        public EstruturaGrafico BalcaoSegmentoAtual { get; set; }

        public List<string> ListaIdPizzaDozeMeses { get; set; }
        
        public List<string> ListaIdPizzaMesAtual { get; set; }
    }
}
