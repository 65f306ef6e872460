/*
 * Handles a settled outbound Pix payment. It loads the stored payment and queries its titles of
 * type "AD". Only when the payment is still "PENDING_APPROVAL" does it settle the title through
 * ExecutaPagamentoTitulo with the account's boleto defaults, then save the new status and log. A
 * payment in any other status is left alone, so a repeated event does not settle the title twice.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.Financeiro.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using System;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public sealed class OpenBankingPixOutboundPaymentSettledHandler : OpenBankingHandlerBase<OpenBankingPixOutboundModel>
    {
        private readonly FinTituloModulo _modulo = new FinTituloModulo();
        private readonly FinPagamentoStoneModulo _moduloPagamento = new FinPagamentoStoneModulo();
        private readonly FinPixStoneModulo _moduloPix = new FinPixStoneModulo();
        private readonly FinContaStoneModulo _moduloConta = new FinContaStoneModulo();

        public OpenBankingPixOutboundPaymentSettledHandler(OpenBankingProxyPayloadResponse payload) : base(payload)
        {
        }

        public override void Run()
        {
            try
            {
                var pagamentoStone = _moduloPagamento.SelecionaPagamentoPorId(model.TargetData.Id);
                // pagamentoStone is not checked for null, so an unknown id throws here and the
                // catch block logs it.
                var titulos = _modulo.ConsultaTitulo(new DTO.Requests.Financeiro.ConsultaTituloRequest
                {
                    Empresa = pagamentoStone.Empresa,
                    Revenda = pagamentoStone.Revenda,
                    Cliente = pagamentoStone.Cliente,
                    Tipo = "AD",
                    Titulo = pagamentoStone.Titulo,
                    Duplicata = pagamentoStone.Duplicata,
                }, true);

                if (titulos is not null)
                {
                    // The account is looked up by empresa, revenda and the event's AccountId,
                    // unlike the finished-payment handler, which uses only the account Guid.
                    var conta = _moduloConta.BuscaContaStone(pagamentoStone.Empresa, pagamentoStone.Revenda, model.TargetData.AccountId);
                    if (pagamentoStone.StatusPagamento.Equals("PENDING_APPROVAL"))
                    {
                        pagamentoStone.StatusPagamento = model.TargetData.Status;

                        _moduloPix.ExecutaPagamentoTitulo(new PagamentoTituloModel
                        {
                            Id = model.TargetData.Id,
                            AccountId = model.TargetData.AccountId,
                            Valor = Convert.ToDecimal(model.TargetData.Amount) / 100,
                            DataPagamento = model.TargetData.SettledAt ?? DateTime.Now,
                            Grupo = conta.GrupoPadraoBoleto.Value,
                            Transacao = conta.TransacaoPadraoBoleto.Value,
                            Usuario = 0
                        });

                        // The status is saved only after settlement. If ExecutaPagamentoTitulo
                        // throws, the stored status stays "PENDING_APPROVAL" and a later event can
                        // try again.
                        _moduloPagamento.AtualizaPagamento(pagamentoStone);
                        GravaLog($"Pagamento do Pix com identificador [{model.TargetData.Id}] realizado com sucesso.", titulos[0].Empresa, titulos[0].Revenda, 0);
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
