/*
 * Payment summary in decimal, with total, payments, Franquia and difference, plus a
 * DadosImpostosFechamentoOSResult that holds the tax figures.
 */
using MelveLin.DTO.Results.Oficina.OrdemServico;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class InformacoesPagamentoModel
    {
        public decimal Total { get; set; }
        public decimal Pagamentos { get; set; }
        public decimal Franquia { get; set; }
        public decimal Diferenca { get; set; }
        public DadosImpostosFechamentoOSResult Impostos { get; set; }
    }
}
