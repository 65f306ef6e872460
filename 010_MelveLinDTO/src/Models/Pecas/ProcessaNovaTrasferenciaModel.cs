/*
 * Bundles a transfer request with one branch line, its pending quantity as decimal, an index and a
 * partial flag. The line's own QtdPendente is double, so copying it here needs an explicit cast.
 */
using MelveLin.DTO.Models.Pecas.TransfSimplificada;

namespace MelveLin.DTO.Models.Pecas
{
    public class ProcessaNovaTrasferenciaModel
    {
        public RealizarNovaTransferenciaSimplificada Request { get; set; }

        public RevendaNovaTransfSimplificadaModel ItemTransf { get; set; }

        public decimal QtdPendente { get; set; }

        public int Indice { get; set; }

        public bool ItemParcial { get; set; }

    }
}
