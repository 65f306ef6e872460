/*
 * Polls Selrozo for leads in a host-managed loop. Each pass calls the contact retrieval on
 * ToyLeadsEntradaModulo, writes an S or E entry through the monitoring module, and then waits.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services
{
    /// <summary>
    /// Background worker that pulls Selrozo leads every 10 minutes and logs each run's outcome.
    /// </summary>
    public class LeadsSelrozoService : BackgroundService
    {
        private readonly ILogger<LeadsSelrozoService> _logger;
        /// <summary>
        /// A single instance lives for the whole service and is reused by every pass.
        /// </summary>
        private ToyLeadsEntradaModulo resgateModulo = new ToyLeadsEntradaModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public LeadsSelrozoService(ILogger<LeadsSelrozoService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Lets the host finish starting before the synchronous work in the loop begins.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de Resgate de Leads.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de Resgate de Leads.");
            });

            // Checked only between passes. Task.Delay is given no token, so a stop request made
            // during the wait is noticed only when the wait ends.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Resgate de Leads.");
                await EfetuaResgateSelrozo();
            }
        }
        /// <summary>
        /// Faz a integração com a Selrozo
        /// </summary>
        private async Task EfetuaResgateSelrozo()
        {
            try
            {
                resgateModulo.ResgateContatos();
                _logger.LogDebug("Resgate de leads efetuado.");
                MonitoramentoModulo.GravaLog("LeadsSelrozoService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao efetuar resgate de leads: " + ex.Message);
                MonitoramentoModulo.GravaLog("LeadsSelrozoService", "E", ex.Message);
            }
            // Runs after both outcomes, so a failed retrieval is retried only after the full wait.
            await Task.Delay(TimeSpan.FromMinutes(10));
        }
    }
}
