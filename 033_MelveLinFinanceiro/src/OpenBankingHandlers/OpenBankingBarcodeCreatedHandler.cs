/*
 * Handles the event for a newly created boleto. The slip stored under the event's target id gets
 * its StatusBoletoStone replaced by the event status and is saved, and the old-to-new change is
 * logged under its Empresa and Revenda. An id with no stored slip is ignored, and any exception is
 * logged with the event name instead of propagating.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingBarcodeCreatedHandler : OpenBankingHandlerBase<OpenBankingBarcodeModel>
    {
        private readonly FinBoletoStoneModulo _moduloBoleto = new FinBoletoStoneModulo();

        public OpenBankingBarcodeCreatedHandler(OpenBankingProxyPayloadResponse payload) : base(payload)
        {
        }

        public override void Run()
        {
            try
            {
                var boleto = _moduloBoleto.SelecionaRegistroPorId(model.TargetData.Id);
                if (boleto is not null)
                {
                    // Read before overwriting so the log line can show the transition.
                    var statusAnterior = boleto.StatusBoletoStone;
                    boleto.StatusBoletoStone = model.TargetData.Status;
                    _moduloBoleto.AtualizaRegistro(boleto);
                    GravaLog($"Boleto de identificador [{model.TargetData.Id}] criado. Status: {statusAnterior} -> {model.TargetData.Status}", boleto.Empresa, boleto.Revenda);
                }
            }
            catch (System.Exception e)
            {
                GravaLogErro(e, $"Erro processar evento: {eventName}");
            }
        }
    }
}
