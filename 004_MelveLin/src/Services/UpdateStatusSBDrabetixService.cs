/*
 * Background service that reports status changes of service-book appointments through
 * NisServiceBookController. Each loop reads an interval in minutes from NisServiceBookModulo. It
 * then first reports finished appointments with status 4, and afterwards resends the listed status
 * updates. Each step waits half the interval, so a full cycle takes about the whole interval. Both
 * steps record "S" or "E" through GravaLog under their own names, and a failure in one doesn't
 * stop the other.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Controllers.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class UpdateStatusSBDrabetixService : BackgroundService
    {
        private readonly ILogger<UpdateStatusSBDrabetixService> _logger;
        private readonly NisServiceBookModulo nisServiceBookModulo = new NisServiceBookModulo();
        private readonly NisServiceBookController nisServiceBookController = new NisServiceBookController();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public UpdateStatusSBDrabetixService(ILogger<UpdateStatusSBDrabetixService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de envio de status de agendamento para o Service Book Drabetix.");

            // Regista efeito para quando o serviço é interrompido
            stoppingToken.Register(() =>
                        _logger.LogDebug($"Finalizando serviço de envio de status de agendamento para o Service Book Drabetix."));

            while (!stoppingToken.IsCancellationRequested)
            {
                // Read again on every loop, so a changed setting takes effect on the next cycle.
                // For example, 10 gives two waits of 5 minutes, and 0 gives no wait at all.
                var timerIntegracao = nisServiceBookModulo.GetMaxTempoIntegracao();

                _logger.LogDebug("Verificando se algum agendamento do Service Book Drabetix foi concluído.");
                await VerificaAtendimentoFechado(timerIntegracao);

                _logger.LogDebug("Efetuando processo de envio de status de agendamento para o Service Book Drabetix.");
                await SendUpdateStatusAgenda(timerIntegracao);
            }
        }

        private async Task SendUpdateStatusAgenda(int timerIntegracao)
        {
            try
            {
                var sbStatus = nisServiceBookModulo.ListaSbStatusUpdate();
                if (sbStatus != null)
                {
                    // Only entries with a DataInclusao within the last three days are sent; older
                    // ones are skipped on every pass.
                    foreach (var s in sbStatus.Where(p => p.DataInclusao >= DateTime.Now.AddDays(-3)))
                    {
                        nisServiceBookController.SendSBStatus(s);
                    }
                }
                // A null list still counts as a successful pass.
                MonitoramentoModulo.GravaLog("IntegracaoSBServiceUpdate", "S", String.Empty);
            }
            catch (Exception e)
            {
                MonitoramentoModulo.GravaLog("IntegracaoSBServiceUpdate", "E", e.Message);
            }
            await Task.Delay(TimeSpan.FromMinutes(timerIntegracao) / 2);
        }

        private async Task VerificaAtendimentoFechado(int timerIntegracao)
        {
            try
            {
                var nisSbAtendimentoPosicoes = nisServiceBookModulo.ListaAtendimentosFinalizados();
                if (nisSbAtendimentoPosicoes != null)
                {
                    foreach (NisSbAtendimentoPosicao nisSbAtendimentoPosicao in nisSbAtendimentoPosicoes)
                    {
                        // DtAgendamento.Value throws when the date is missing. That aborts the
                        // rest of the pass and records "E" with the exception message.
                        var updateRequest = new NisStatusUpdateRequest()
                        {
                            Empresa = nisSbAtendimentoPosicao.Empresa,
                            Revenda = nisSbAtendimentoPosicao.Revenda,
                            Contato = nisSbAtendimentoPosicao.Contato,
                            Id_Agendamento = nisSbAtendimentoPosicao.IdAgendamento,
                            Status = "4", // status 4 indica agendamento concluído 
                            Data = nisSbAtendimentoPosicao.DtAgendamento.Value.ToString("yyyy-MM-dd"),
                            Hora = nisSbAtendimentoPosicao.DtAgendamento.Value.ToString("HH:mm:ss")
                        };

                        // The controller's response is serialized to JSON text so its status can
                        // be checked by a string search.
                        var updateResponse = JsonConvert.SerializeObject(nisServiceBookController.UpdateStatusAgenda(updateRequest));

                        // Only a response whose serialized form closes an object right after
                        // "StatusCode":200 is confirmed through ConfirmaAtendimentoFinalizado. Any
                        // other response leaves that appointment unconfirmed, and the loop moves
                        // on.
                        if (updateResponse.Contains("\"StatusCode\":200}"))
                            nisServiceBookModulo.ConfirmaAtendimentoFinalizado(updateRequest.Empresa, updateRequest.Revenda, updateRequest.Contato);
                    }
                }
                MonitoramentoModulo.GravaLog("IntegracaoSBServicoFinalizado", "S", String.Empty);
            }
            catch (Exception e)
            {
                MonitoramentoModulo.GravaLog("IntegracaoSBServicoFinalizado", "E", e.Message);
            }
            // Same half-interval wait as in SendUpdateStatusAgenda, applied after both success and
            // failure.
            await Task.Delay(TimeSpan.FromMinutes(timerIntegracao) / 2);
        }


    }
}
