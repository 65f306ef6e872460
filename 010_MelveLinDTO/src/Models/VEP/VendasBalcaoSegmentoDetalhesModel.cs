/*
 * Detailed counter-sales segment rows paired with an integer total.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class VendasBalcaoSegmentoDetalhesModel
    {
        public List<RelatorioDetalhadoGraficosModel> Detalhes { get; set; }
        
        public int Total { get; set; }
    }
}
