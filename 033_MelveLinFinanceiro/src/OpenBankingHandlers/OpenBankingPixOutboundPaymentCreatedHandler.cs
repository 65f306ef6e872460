/*
 * Handles a created outbound Pix payment by copying the event status onto the stored payment found
 * by TargetData.Id and saving it. There is no null check here, so an unknown id throws on the
 * assignment. The catch block then logs that exception with the event name.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingPixOutboundPaymentCreatedHandler : OpenBankingHandlerBase<OpenBankingPixOutboundPaymentCreatedModel>
    {
        private readonly FinTituloModulo _modulo = new FinTituloModulo();
        private readonly FinPagamentoStoneModulo _moduloPagamento = new FinPagamentoStoneModulo();
        private readonly FinPixStoneModulo _moduloPix = new FinPixStoneModulo();
        private readonly FinContaStoneModulo _moduloConta = new FinContaStoneModulo();

        public OpenBankingPixOutboundPaymentCreatedHandler(OpenBankingProxyPayloadResponse payload) : base(payload)
        {
        }

        public override void Run()
        {
            try
            {
                var pagamentoStone = _moduloPagamento.SelecionaPagamentoPorId(model.TargetData.Id);
                pagamentoStone.StatusPagamento = model.TargetData.Status;
                _moduloPagamento.AtualizaPagamento(pagamentoStone);
            }
            catch (System.Exception e)
            {
                GravaLogErro(e, $"Erro processar evento: {eventName}");
            }
        }
    }
}
