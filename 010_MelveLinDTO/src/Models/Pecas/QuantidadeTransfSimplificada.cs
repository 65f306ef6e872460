/*
 * Pairs ordered and already transferred quantities, which the RevendaNovaTransfSimplificadaModel
 * constructor reads.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class QuantidadeTransfSimplificada
    {
        public double QtdPedido { get; set; }
        public double QtdTransf { get; set; }
    }
}
