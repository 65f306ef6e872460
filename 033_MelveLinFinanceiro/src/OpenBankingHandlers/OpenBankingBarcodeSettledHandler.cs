/*
 * Handles the settlement event for a boleto. It stores the event status on the slip, loads the
 * account configuration for _accountId, and asks FinBoletoStoneModulo.ExecutaPagamentoTitulo to
 * pay the linked title with amounts taken from the event and its inbound payments. An id with no
 * stored slip is ignored, and any exception is logged with the event name rather than rethrown.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using System;
using System.Linq;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingBarcodeSettledHandler : OpenBankingHandlerBase<OpenBankingBarcodeModel>
    {
        private readonly FinBoletoStoneModulo _moduloBoleto = new FinBoletoStoneModulo();
        private readonly FinContaStoneModulo _moduloConta = new FinContaStoneModulo();

        public OpenBankingBarcodeSettledHandler(OpenBankingProxyPayloadResponse payload) : base(payload)
        {
        }

        /// <summary>
        /// Stores the new slip status and pays the title linked to the slip. Amounts come from the
        /// provider in cents; fine and interest of the inbound payments become the surcharge and
        /// their discounts the discount.
        /// </summary>
        public override void Run()
        {
            try
            {
                var boleto = _moduloBoleto.SelecionaRegistroPorId(model.TargetData.Id);
                if (boleto is not null)
                {
                    // The status is saved before the account lookup and payment, so if either of
                    // them throws, the new status stays stored and the error goes only to the log.
                    boleto.StatusBoletoStone = model.TargetData.Status;
                    _moduloBoleto.AtualizaRegistro(boleto);

                    var conta = _moduloConta.BuscaContaStone(_accountId.ToString());
                    var pagamentos = model.TargetData.InboundPayments;

                    // Example: an Amount of 12345 becomes 123.45, and payments with fines of 200
                    // and interest of 50 give a surcharge of 2.50. A missing group or transaction
                    // default on the account becomes -1, and a missing SettledAt falls back to the
                    // current local time.
                    _moduloBoleto.ExecutaPagamentoTitulo(new PagamentoTituloModel
                    {
                        Id = model.TargetData.Id,
                        AccountId = _accountId.ToString(),
                        Valor = Convert.ToDecimal(model.TargetData.Amount) / 100,
                        Grupo = conta.GrupoPadraoBoleto ?? -1,
                        Transacao = conta.TransacaoPadraoBoleto ?? -1,
                        DataPagamento = model.TargetData.SettledAt ?? DateTime.Now,
                        Usuario = 0,
                        ValorAcrescimo = pagamentos is null ? 0 : Convert.ToDecimal(pagamentos.Sum(p => (p.FineAmount ?? 0) + (p.InterestAmount ?? 0))) / 100,
                        ValorDesconto = pagamentos is null ? 0 : Convert.ToDecimal(pagamentos.Sum(p => p.DiscountAmount ?? 0)) / 100
                    });

                    GravaLog("Baixa do titulo realizada para o boleto: " + model.TargetData.Id, boleto.Empresa, boleto.Revenda, 0);
                }
            }
            catch (Exception e)
            {
                GravaLogErro(e, $"Erro processar evento: {eventName}");
            }
        }
    }
}
