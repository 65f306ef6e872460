/*
 * Runs a hosted loop that asks GerSelectDmsModulo to update the SELECT SQLs. After each attempt it
 * writes an "S" record, or an "E" record with the error text, to the monitoring log under
 * "ObterSqlSelectService". It then waits 14 minutes. The stopping token is checked only between
 * rounds.
 */
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ObterSqlSelectService : BackgroundService
    {
        private readonly ILogger<ObterSqlSelectService> _logger;

        /// <summary>
        /// Both modules are created with the service and reused by every round.
        /// </summary>
        private GerSelectDmsModulo Modulo = new GerSelectDmsModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public ObterSqlSelectService(ILogger<ObterSqlSelectService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(System.Threading.CancellationToken stoppingToken)
        {
            // Yielding lets ExecuteAsync hand control back to the host before the first round, so
            // the host's startup is not held up by the loop.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de obter Sqls de Select.");

            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de obter Sqls de Select.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de obter Sqls de Select.");
                await DoAtualizaSqlSelect();
            }
        }

        private async Task DoAtualizaSqlSelect()
        {
            // Faz operação normalmente

            try
            {
                Modulo.AtualizaSqlSelect();
                _logger.LogDebug("Atualização de Sqls de Select realizada");
                MonitoramentoModulo.GravaLog("ObterSqlSelectService", "S", string.Empty);
            }
            catch (Exception err)
            {
                _logger.LogDebug("Erro ao obter Sqls de Select: " + err.Message);
                MonitoramentoModulo.GravaLog("ObterSqlSelectService", "E", err.Message);
            }

            // The wait follows success and failure alike, so a failed update is retried 14 minutes
            // later rather than at once.
            await Task.Delay(TimeSpan.FromMinutes(14));
        }
    }
}
