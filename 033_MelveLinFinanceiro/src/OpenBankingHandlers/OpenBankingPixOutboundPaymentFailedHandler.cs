/*
 * Handles a failed outbound Pix payment with the same failed-payment model. It finds the stored
 * payment by id, replaces its status, saves it through AtualizaPagamento and logs the old and new
 * status with empresa and revenda. An unknown id is ignored without a log entry.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingPixOutboundPaymentFailedHandler : OpenBankingHandlerBase<OpenBankingPaymentFailedModel>
    {
        private readonly FinPagamentoStoneModulo _moduloPagamento = new FinPagamentoStoneModulo();

        public OpenBankingPixOutboundPaymentFailedHandler(OpenBankingProxyPayloadResponse payload) : base(payload)
        {
        }

        public override void Run()
        {
            try
            {
                var pagamento = _moduloPagamento.SelecionaPagamentoPorId(model.TargetData.Id);
                if (pagamento is not null)
                {
                    var statusAnterior = pagamento.StatusPagamento;
                    pagamento.StatusPagamento = model.TargetData.Status;
                    _moduloPagamento.AtualizaPagamento(pagamento);
                    GravaLog($"Pagamento de identificador [{model.TargetData.Id}] atualizado. Status: {statusAnterior} -> {model.TargetData.Status}", pagamento.Empresa, pagamento.Revenda);
                }
            }
            catch (System.Exception e)
            {
                GravaLogErro(e, $"Erro processar evento: {eventName}");
            }
        }
    }
}
