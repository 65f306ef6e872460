/*
 * Calls BilhategemCredere on a module held for the service's lifetime, then sleeps ten seconds,
 * and repeats until the host stops. ExecuteAsync owns the loop, and DoBilhetagemCredere owns one
 * pass and its wait. Each pass writes one monitoring entry under
 * "BilhetagemIntegracaoCredereService": "S" with an empty message after a normal return, or "E"
 * carrying the exception message. Exceptions never leave the pass, so the loop keeps going after a
 * failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MelveLin.Parcerias.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Services
{
    public class BilhetagemIntegracaoCredereService : BackgroundService
    {

        private readonly ILogger<BilhetagemIntegracaoCredereService> _logger;

        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        /// <summary>
        /// Created once and reused by every pass.
        /// </summary>
        private BilhetagemIntegracaoCredereModulo bilhetagemIntegracaoCredereModulo = new BilhetagemIntegracaoCredereModulo();                

        public BilhetagemIntegracaoCredereService(ILogger<BilhetagemIntegracaoCredereService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Hands control back so the host can finish starting other services before the first
            // pass.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de bilhetagem Credere.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de bilhetagem Credere."); });

            // The token is tested only between passes; a stop request during the ten-second delay
            // is seen when the delay completes.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de bilhetagem Credere");

                await DoBilhetagemCredere();
            }
        }

        private async Task DoBilhetagemCredere()
        {
            try
            {
                bilhetagemIntegracaoCredereModulo.BilhategemCredere();
                _logger.LogDebug("Bilhetagem da Credere Finalizada");
                // Written only after BilhategemCredere returns normally; a thrown exception jumps
                // to the catch and records "E" instead.
                MonitoramentoModulo.GravaLog("BilhetagemIntegracaoCredereService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao realizar a bilhetagem da Credere: " + ex.Message);
                MonitoramentoModulo.GravaLog("BilhetagemIntegracaoCredereService", "E", ex.Message);
            }
            // Outside the try, so both the success and error paths pause ten seconds before the
            // next pass.
            await Task.Delay(TimeSpan.FromSeconds(10));
        }

    }
}
