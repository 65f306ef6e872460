/*
 * Wraps detailed report rows for average ticket by sales force with an integer total.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class DetalhesTicketMedioForcaVendasModel
    {
        public List<RelatorioDetalhadoGraficosModel> Detalhes { get; set; }
        
        public int Total { get; set; }
    }
}
