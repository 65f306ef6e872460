/*
 * Handles a failed payment event. It looks up the stored payment by TargetData.Id, replaces its
 * status, saves it through AtualizaStatusPagamento and logs the transition with empresa and
 * revenda but no user. An unknown id is ignored without a log entry.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingPaymentFailedHandler : OpenBankingHandlerBase<OpenBankingPaymentFailedModel>
    {
        private readonly FinPagamentoStoneModulo _modulo = new FinPagamentoStoneModulo();

        public OpenBankingPaymentFailedHandler(OpenBankingProxyPayloadResponse Payload) : base(Payload) { }

        public override void Run()
        {
            try
            {
                var pagamento = _modulo.SelecionaPagamentoPorId(model.TargetData.Id);
                if (pagamento is not null)
                {
                    var statusAnterior = pagamento.StatusPagamento;
                    pagamento.StatusPagamento = model.TargetData.Status;
                    _modulo.AtualizaStatusPagamento(model.TargetData.Id, pagamento);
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
