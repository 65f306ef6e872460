/*
 * Pairs an optional total with its list of service rows.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaTotalizaServicoModel
    {
        public decimal? ValorTotalServicos { get; set; }
        public List<ObterOrdemServicoManutencaoServicosModel> ListaServicos { get; set; }
    }
}
