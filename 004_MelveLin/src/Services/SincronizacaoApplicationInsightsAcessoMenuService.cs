/*
 * Imports menu-access data from Application Insights one day at a time. Each round first waits 30
 * minutes. It then works out which past days since the last recorded run still need importing,
 * going back at most five days and never including today. It hands them oldest first to
 * ApplicationInsightsModulo and records "S" or "E" in the monitoring log. A further 30-minute wait
 * follows, so rounds start about an hour apart. The dataPendente field carries the resume day from
 * a failed round to the next.
 */
using MelveLin.Application.Geral;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class SincronizacaoApplicationInsightsAcessoMenuService : BackgroundService
    {
        private const string NOME_SERVICO = "SincronizacaoApplicationInsightsAcessoMenuService";

        private readonly ILogger<SincronizacaoApplicationInsightsAcessoMenuService> logger;
        private readonly GerMonitoramentoServicoModulo gerMonitoramentoServicoModulo = new();
        private readonly ApplicationInsightsModulo applicationInsightsModulo = new();
        // The first day not imported by a run that failed: the error log also stamps today as the
        // last run, so the next check starts from this day instead.
        private DateTime? dataPendente;

        public SincronizacaoApplicationInsightsAcessoMenuService(ILogger<SincronizacaoApplicationInsightsAcessoMenuService> demoservicelogger)
        {
            logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            logger.LogDebug("Inicializando serviço de sincronização com Application Insights de acesso menu.");

            stoppingToken.Register(() =>
            {
                logger.LogDebug("Finalizando serviço de sincronização com Application Insights de acesso menu.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                logger.LogDebug("Efetuando processo de sincronização com Application Insights de acesso menu.");
                await SincronizaApplicationInsights();
            }
        }

        private async Task SincronizaApplicationInsights()
        {
            // Because this wait also precedes the first attempt, nothing is imported in the first
            // 30 minutes after start.
            await Task.Delay(TimeSpan.FromMinutes(30));

            try
            {
                // While dataPendente is set it takes precedence over the stored date. It lives
                // only in memory, so after a restart the stored last-run date is used.
                var dtaUltimaExecucao = (dataPendente ?? gerMonitoramentoServicoModulo.GetDtaUltimaExecucao(NOME_SERVICO)).Date;
                // If the last run is already dated today, the round only writes the debug line and
                // records nothing.
                if (dtaUltimaExecucao.Date < DateTime.Today)
                {
                    // new DateTime() equals DateTime.MinValue. With no recorded run, the reference
                    // stays at yesterday, so exactly one day is imported.
                    var dataReferencia = DateTime.Today.AddDays(-1);
                    if (dtaUltimaExecucao != new DateTime())
                    {
                        dataReferencia = dtaUltimaExecucao.Date;
                    }

                    // This clamps the backlog: a last run ten days ago still imports only the last
                    // five days. The reference day itself is imported because the loop starts at
                    // the full difference.
                    if (dataReferencia.Date < DateTime.Today.AddDays(-5))
                    {
                        dataReferencia = DateTime.Today.AddDays(-5);
                    }

                    // For example, with a reference three days back, the difference is 3. The loop
                    // then runs i = 3, 2, 1 and imports those three days, oldest first.
                    var diasDiferenca = DateTime.Today - dataReferencia.Date;

                    // Today is never imported, because i stops at 1. A day that fails stays
                    // pending, with the days after it, for the next check.
                    for (var i = diasDiferenca.Days; i >= 1; i--)
                    {
                        // The day is stored before the call, so an exception leaves this day as
                        // the resume point.
                        dataPendente = DateTime.Today.AddDays(i * -1);
                        applicationInsightsModulo.ProcessaInformacoesAcessosMenusDia(dataPendente.Value);
                    }
                    dataPendente = null;
                    // Success is logged only once every day is imported.
                    gerMonitoramentoServicoModulo.GravaLog(NOME_SERVICO, "S", string.Empty);
                }

                logger.LogDebug("Sincronização com Application Insights de acesso menu concluída.");
            }
            catch (Exception err)
            {
                logger.LogDebug("Erro ao sincronizar com Application Insights de acesso menu. - " + err.Message);
                // Errors from the last-run lookup or from any day's import end here, and the loop
                // continues.
                gerMonitoramentoServicoModulo.GravaLog(NOME_SERVICO, "E", err.Message);
            }

            // Together with the wait at the top, this puts about an hour between the ends of
            // consecutive rounds.
            await Task.Delay(TimeSpan.FromMinutes(30));
        }
    }
}
