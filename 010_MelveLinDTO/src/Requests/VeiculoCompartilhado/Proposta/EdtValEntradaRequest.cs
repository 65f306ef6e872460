/*
 * Mirrors EdtPerEntradaRequest, but with ValEntrada as a decimal amount instead of a double
 * percentage.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class EdtValEntradaRequest
    {
        public decimal ValEntrada { get; set; }
        public decimal ValTotal { get; set; }
        public List<CondicaoPagamentoModel> CondicoesPagamento { get; set; }
    }
}
