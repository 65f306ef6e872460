/*
 * Refreshes PRIRALOR state data and then city data about once every 24 hours. Nothing runs until
 * the access-token wait completes. Each cycle records "S" or "E" in monitoring under the fixed key
 * "IntegracaoPriralorAddressService".
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    public class IntegracaoAddressService : BackgroundService
    {
        private readonly ILogger<IntegracaoAddressService> _logger;
        private readonly AddressModulo _modulo = new AddressModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoAddressService(ILogger<IntegracaoAddressService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de obter State e City da PRIRALOR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de obter State e City da PRIRALOR."); });
            // Blocks the first cycle until `WaitForToken` completes. The loop never waits for the
            // token again.
            await DTO.Models.Fabrica.PRIRALOR.Authentication.AccessTokenModel.WaitForToken();

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de obter State e City da PRIRALOR.");
                await DoIntegracaoAddressPRIRALOR();
            }
        }

        private async Task DoIntegracaoAddressPRIRALOR()
        {
            try
            {
                // States are loaded before cities. If the state call throws, the city call is
                // skipped for that cycle and the whole cycle is recorded as an error.
                await _modulo.GetStateDataAuto();
                await _modulo.GetCityDataAuto();

                _logger.LogDebug("Atualização Address PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorAddressService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, "Erro ao obter Address PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorAddressService", "E", ex.Message);
            }

            // The 24-hour wait follows both success and failure, so a failed load is retried only
            // a day later. Because the delay does not take the stopping token, a stop request
            // during the wait is noticed only when the wait ends.
            await Task.Delay(TimeSpan.FromHours(24));
        }
    }
}
