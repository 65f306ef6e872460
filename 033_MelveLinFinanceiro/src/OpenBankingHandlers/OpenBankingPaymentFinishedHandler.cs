/*
 * Handles a finished payment. It acts only when BuscaPendente finds a pending payment with the
 * event's id. It saves the new status, finds the Stone account by the event's account Guid and
 * asks ProcessaPagamento to settle the title using that account's default group, transaction and
 * bank. The returned Status decides whether an information or an error log is written.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using System;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingPaymentFinishedHandler : OpenBankingHandlerBase<OpenBankingPaymentFinishedModel>
    {
        private readonly FinPagamentoStoneModulo _pagamentoModulo;
        private readonly FinContaStoneModulo _contaModulo;

        public OpenBankingPaymentFinishedHandler(OpenBankingProxyPayloadResponse Payload) : base(Payload)
        {
            _pagamentoModulo = new FinPagamentoStoneModulo();
            _contaModulo = new FinContaStoneModulo();
        }

        public override void Run()
        {
            try
            {
                var pagamento = _pagamentoModulo.BuscaPendente(model.TargetData.Id);
                if (pagamento is not null)
                {
                    pagamento.StatusPagamento = model.TargetData.Status;
                    // The status is saved before settlement, so a failed ProcessaPagamento still
                    // leaves the new status stored.
                    _pagamentoModulo.AtualizaPagamento(pagamento);

                    // The Guid is formatted in its default hyphenated form. A null account makes
                    // the next block throw, and the catch block logs that.
                    var conta = _contaModulo.BuscaContaStone(_accountId.ToString());
                    var request = new ProcessaPagamentoRequest
                    {
                        BaixaRevendaTitulo = true,
                        Empresa = pagamento.Empresa,
                        Revenda = pagamento.Revenda,
                        Grupo = conta.GrupoPadrao ?? -1,
                        Transacao = conta.TransacaoPadrao ?? -1,
                        Banco = conta.Banco ?? -1,
                        Usuario = 0
                    };

                    // Amount is in cents, so 5000 becomes 50.00.
                    var resultado = _pagamentoModulo.ProcessaPagamento(request, pagamento, Convert.ToDecimal(model.TargetData.Amount) / 100);
                    // The comparison ignores case, so "ok" and "Ok" count as success too.
                    if (resultado.Status.ToUpper() == "OK")
                    {
                        GravaLog("Baixa do titulo realizada para o pagamento: " + pagamento.IdPagamento, pagamento.Empresa, pagamento.Revenda, 0);
                    }
                    else
                    {
                        GravaLogErro(new Exception($"Erro ao processar o pagamento: {resultado.Status}."), $"Erro ao realizar a baixa para o pagamento: {pagamento.IdPagamento} - + {resultado.Status}", pagamento.Empresa, pagamento.Revenda, 0);
                    }
                }
            }
            catch (System.Exception e)
            {
                GravaLogErro(e, $"Erro processar evento: {eventName}");
            }
        }
    }
}
