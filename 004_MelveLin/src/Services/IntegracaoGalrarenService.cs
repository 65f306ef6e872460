/*
 * Loops under host control, calling the Galraren module's send once per pass. Each pass writes an
 * S entry with no message, or an E entry with the exception text, through the monitoring module.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services
{
    /// <summary>
    /// Background worker that sends invoices to Galraren every 20 minutes and logs each run's
    /// outcome.
    /// </summary>
    public class IntegracaoGalrarenService : BackgroundService
    {
        private readonly ILogger<IntegracaoGalrarenService> _logger;
        private GalrarenModulo moduloGalraren = new GalrarenModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoGalrarenService(ILogger<IntegracaoGalrarenService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields first so that host startup is not held while the loop runs synchronous sends.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de integração Galraren.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de integração Galraren.");
            });

            // Cancellation is checked only here. Task.Delay gets no token, so a stop request made
            // during the fixed wait is seen only after that wait ends.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Galraren.");
                await DoIntegracaoGalraren();
            }
        }
        /// <summary>
        /// Faz a integração com a Galraren
        /// </summary>
        private async Task DoIntegracaoGalraren()
        {
            try
            {
                moduloGalraren.EnviaNotasParaGalraren();
                _logger.LogDebug("Integração Galraren realizada");
                MonitoramentoModulo.GravaLog("IntegracaoGalrarenService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao integrar com Galraren: " + ex.Message);
                MonitoramentoModulo.GravaLog("IntegracaoGalrarenService", "E", ex.Message);
            }
            // The wait follows both outcomes, so a failing send is retried no sooner than the
            // fixed interval.
            await Task.Delay(TimeSpan.FromMinutes(20));
        }
    }
}
