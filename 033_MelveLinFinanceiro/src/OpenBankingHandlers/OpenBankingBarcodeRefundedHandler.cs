using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using System;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingBarcodeRefundedHandler : OpenBankingHandlerBase<OpenBankingBarcodeRefundedModel>
    {
        private readonly FinBoletoStoneModulo _moduloBoleto = new FinBoletoStoneModulo();

        public OpenBankingBarcodeRefundedHandler(OpenBankingProxyPayloadResponse payload) : base(payload)
        {
        }

        /// <summary>
        /// The refund of an inbound slip payment is only logged, under the company and dealer of the
        /// slip with that barcode when one is stored.
        /// </summary>
        public override void Run()
        {
            try
            {
                var boleto = _moduloBoleto.SelecionaRegistroPorCodigoDeBarras(model.Barcode);
                GravaLog($"Pagamento do boleto [{model.Barcode}] estornado. Valor: {Convert.ToDecimal(model.Amount) / 100}. Motivo: {model.RefundReason}", boleto?.Empresa, boleto?.Revenda);
            }
            catch (Exception e)
            {
                GravaLogErro(e, $"Erro processar evento: {eventName}");
            }
        }
    }
}
