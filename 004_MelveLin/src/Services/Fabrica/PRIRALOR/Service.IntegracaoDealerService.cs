/*
 * Loads PRIRALOR dealer information once per cycle, after the first access-token wait completes.
 * It then waits 24 hours whatever the result. Each cycle records "S" or "E" in monitoring under
 * "IntegracaoPriralorDealerService".
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    public class IntegracaoDealerService : BackgroundService
    {
        private readonly ILogger<IntegracaoDealerService> _logger;
        private readonly DealerModulo _modulo = new DealerModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoDealerService(ILogger<IntegracaoDealerService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de obter Dealer da PRIRALOR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de obter Dealer da PRIRALOR."); });
            // The token wait happens once, before the loop starts. Later cycles do not wait for it
            // again.
            await DTO.Models.Fabrica.PRIRALOR.Authentication.AccessTokenModel.WaitForToken();

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de obter Dealer da PRIRALOR.");
                await DoIntegracaoDealerPRIRALOR();
            }
        }
        private async Task DoIntegracaoDealerPRIRALOR()
        {
            try
            {
                // A failure here is logged, but there is no shorter retry: the next attempt comes
                // after the full 24-hour delay below.
                await _modulo.GetDealerInformationFromPRIRALOR();

                _logger.LogDebug("Atualização Dealer PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorDealerService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao obter Dealer PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorDealerService", "E", ex.Message);
            }

            // Not tied to the stopping token, so a stop request waits until this delay ends.
            await Task.Delay(TimeSpan.FromHours(24));
        }
    }
}
