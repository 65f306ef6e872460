/*
 * Every 3 hours, loads the complete SisLog configuration with ObterConfiguracaoCompleta(0) and
 * passes it, with 0, to SisLogSingleton.ApagarLogs. The boolean result only selects which debug
 * line is written. Errors are logged at debug level only, and nothing is written to the monitoring
 * log.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using MelveLin.SisLog.Modulo;
using System;

namespace MelveLin.Services
{
    public class SisLogCleanerService : BackgroundService
    {
        private readonly ILogger<SisLogCleanerService> _logger;

        /// <summary>
        /// The configuration module is created with the service and reused by every round.
        /// </summary>
        SisLogConfigModulo sisConfiguracaoModulo = new();

        public SisLogCleanerService(ILogger<SisLogCleanerService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(System.Threading.CancellationToken stoppingToken)
        {
            // Yielding lets the host finish starting before the first round runs.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de limpeza de logs.");

            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de limpeza de logs.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de limpeza de logs.");
                await EfetuaLimpezaDeLogs();
            }
        }

        private async Task EfetuaLimpezaDeLogs()
        {
            try
            {
                // The configuration is reloaded each round, so changes to it take effect at the
                // next 3-hour round.
                if (SisLogSingleton.ApagarLogs(sisConfiguracaoModulo.ObterConfiguracaoCompleta(0), 0))
                {
                    _logger.LogDebug("Logs antigos foram excluidos.");
                }
                else
                {
                    _logger.LogDebug("Não haviam logs antigos para serem excluidos.");
                }
            }
            catch (Exception err)
            {
                _logger.LogDebug("Erro ao efetuar a deleção de logs antigos: " + err.Message);
            }

            // The 3-hour wait follows both success and failure.
            await Task.Delay(TimeSpan.FromHours(3));
        }
    }
}
