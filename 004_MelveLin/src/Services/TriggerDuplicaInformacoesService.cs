/*
 * Background service that, every two minutes, runs
 * TriggerDuplicaInformacoesModulo.DuplicaInformacoes and records the outcome through
 * GerMonitoramentoServicoModulo.GravaLog under the name "TriggerDuplicaInformacoesService".
 * Success is recorded as "S" with an empty message, and failure as "E" with the exception text.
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
    public class TriggerDuplicaInformacoesService : BackgroundService
    {
        private readonly ILogger<TriggerDuplicaInformacoesService> _logger;
        private TriggerDuplicaInformacoesModulo Modulo = new TriggerDuplicaInformacoesModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public TriggerDuplicaInformacoesService(ILogger<TriggerDuplicaInformacoesService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de Duplicação de informações usando Trigger.");

            stoppingToken.Register(() =>
                        _logger.LogDebug($"Finalizando serviço de Duplicação de informações usando Trigger."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Duplicação de informações usando Trigger.");

                await DoDuplicaInformacoes();
            }
        }

        private async Task DoDuplicaInformacoes()
        {
            try
            {
                Modulo.DuplicaInformacoes();

                _logger.LogDebug("Duplicação de informações usando Trigger realizada");
                // If this success log throws, control lands in the catch below and the pass is
                // recorded as an error.
                MonitoramentoModulo.GravaLog("TriggerDuplicaInformacoesService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao duplicar informações usando Trigger: " + ex.Message);
                // If GravaLog throws here, the exception leaves DoDuplicaInformacoes and ends
                // ExecuteAsync, because the loop has no catch of its own.
                MonitoramentoModulo.GravaLog("TriggerDuplicaInformacoesService", "E", ex.Message);
            }

            // The wait also follows a failed pass, so an error is retried after two minutes.
            await Task.Delay(TimeSpan.FromMinutes(2));
        }
    }
}
