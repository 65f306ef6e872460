/*
 * Holds PerEntrada as a double beside a decimal ValTotal and a CondicaoPagamentoModel list.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class EdtPerEntradaRequest
    {
        public double PerEntrada { get; set; }
        public decimal ValTotal { get; set; }
        public List<CondicaoPagamentoModel> CondicoesPagamento { get; set; }
    }
}
