/*
 * Calls GerScriptsDmsModulo.AtualizaScripts once an hour until the host stops. Each attempt is
 * logged and recorded in service monitoring as S or E under ObterSqlScriptsService. A failure does
 * not stop the loop, and the next attempt still waits the full hour.
 */
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ObterSqlScriptsService : BackgroundService
    {
        private readonly ILogger<ObterSqlScriptsService> _logger;
        /// <summary>
        /// A single module instance is reused by every call.
        /// </summary>
        private GerScriptsDmsModulo Modulo = new GerScriptsDmsModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public ObterSqlScriptsService(ILogger<ObterSqlScriptsService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            // The Task.Yield just above lets the host finish starting before this first
            // synchronous work runs.
            _logger.LogDebug(message: "Inicializando serviço de obter Scripts para atualização da base.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug(message: "Finalizando serviço de obter Scripts para atualização da base.");

                return;
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug(message: "Efetuando processo de obter Scripts para atualização da base.");
                await DoAtualizaSqlScripts();
            }
        }

        private async Task DoAtualizaSqlScripts()
        {
            try
            {
                // Exceptions here are caught below, so one failed run only lets the normal hour
                // pass before the next attempt.
                Modulo.AtualizaScripts();

                _logger.LogDebug(message: "Atualização de Scripts para atualização da base realizada");
                MonitoramentoModulo.GravaLog("ObterSqlScriptsService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug(message: "Erro ao obter Scripts para atualização da base: " + ex.Message);
                MonitoramentoModulo.GravaLog("ObterSqlScriptsService", "E", ex.Message);
            }

            // Waits after both outcomes; the loop checks for stop only after this wait.
            await Task.Delay(TimeSpan.FromMinutes(60));
        }
    }
}
