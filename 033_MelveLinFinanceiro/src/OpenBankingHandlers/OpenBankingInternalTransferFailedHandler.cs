/*
 * Handles a failed internal transfer event. It finds the stored transfer by the event's
 * TargetData.Id, copies the new status onto it, marks it as not compensated ("N") and saves it. It
 * then logs the old and new status with the transfer's empresa, revenda and user. An id that
 * matches no stored transfer is ignored without a log entry.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingInternalTransferFailedHandler : OpenBankingHandlerBase<OpenBankingCashOutInternalTransferFailedModel>
    {
        private readonly FinTransferenciaStoneModulo _modulo = new FinTransferenciaStoneModulo();

        public OpenBankingInternalTransferFailedHandler(OpenBankingProxyPayloadResponse Payload) : base(Payload) { }

        public override void Run()
        {
            try
            {
                var transferencia = _modulo.BuscarTransferencia(model.TargetData.Id);
                if (transferencia is not null)
                {
                    var statusAnterior = transferencia.Status;
                    transferencia.Status = model.TargetData.Status;
                    transferencia.Compensado = "N";

                    _modulo.AtualizaTransferencia(model.TargetData.Id, transferencia);
                    GravaLog($"Transferencia de identificador [{model.TargetData.Id}] atualizada. Status: {statusAnterior} -> {model.TargetData.Status}", transferencia.Empresa, transferencia.Revenda, transferencia.Usuario);
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are only logged, so one failing event does not stop the caller.
                GravaLogErro(e, $"Erro processar evento: {eventName}");
            }
        }
    }
}
