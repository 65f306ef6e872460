/*
 * Keeps the PRIRALOR access token fresh by requesting a new one in an endless loop. After a
 * success it waits 24 hours, and after a failure it waits one minute. This service does not call
 * `WaitForToken` itself. Every attempt is logged in monitoring under
 * "IntegracaoPriralorAuthenticationService".
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    public class IntegracaoAuthenticationService : BackgroundService
    {
        private readonly ILogger<IntegracaoAuthenticationService> _logger;
        private readonly AuthenticationModulo _modulo = new AuthenticationModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoAuthenticationService(ILogger<IntegracaoAuthenticationService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de gerar Token PRIRALOR.");
            // The callback only writes a debug message. The loop notices the cancellation only
            // after the current wait ends.
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de gerar Token PRIRALOR."); });

            //Gera Token enquando não cancelado.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de gerar Token PRIRALOR.");
                await DoIntegracaoGetTokenPRIRALOR();
            }
        }

        private async Task DoIntegracaoGetTokenPRIRALOR()
        {
            // Default wait after a successful token request. The catch block shortens it.
            var intervalo = TimeSpan.FromHours(24);
            try
            {
                // A failure here is logged, and the next attempt comes after a short wait instead
                // of the full 24-hour wait.
                await _modulo.GetAuthenticationTokenAccess();

                _logger.LogDebug("Atualização gerar Token PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorAuthenticationService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                // The exception object is not passed to the logger. Its message reaches only the
                // monitoring record.
                _logger.LogDebug("Erro ao gerar Token PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorAuthenticationService", "E", ex.Message);
                intervalo = TimeSpan.FromMinutes(1);
            }

            // This delay does not take the stopping token, so shutdown can be held up for as long
            // as 24 hours.
            await Task.Delay(intervalo);
        }
    }
}
