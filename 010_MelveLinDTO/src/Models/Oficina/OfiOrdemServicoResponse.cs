/*
 * Two classes of identical shape pair a list of OfiOrdemServicoItemResponse items with one
 * OfiOrdemServicoTotalizadorResponse. Both members start null until the producer sets them.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoResponse
    {
        public List<OfiOrdemServicoItemResponse> ListaItems { get; set; }
        public OfiOrdemServicoTotalizadorResponse Totalizador { get; set; }
    }

    public class OfiOrdemServicoResponseRelatorio
    {
        public List<OfiOrdemServicoItemResponse> ListaItems { get; set; }
        public OfiOrdemServicoTotalizadorResponse Totalizador { get; set; }
    }
}
