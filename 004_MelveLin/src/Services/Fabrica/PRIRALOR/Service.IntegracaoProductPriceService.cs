/*
 * Every five minutes, rebuilds PRIRALOR price and product data and passes it on to the DMS model
 * table. Each cycle first empties three work tables, then loads prices and products, and
 * integrates the vehicle models last. The first cycle waits for the access token, and each cycle
 * logs "S" or "E" under "IntegracaoPriralorProductPriceService".
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    public class IntegracaoProductPriceService : BackgroundService
    {
        private readonly ILogger<IntegracaoProductPriceService> _logger;
        private readonly ProductModulo _productModulo = new ProductModulo();
        private readonly PriceModulo _priceModulo = new PriceModulo();
        private readonly VeiModeloDmsModulo _veiModeloDmsModulo = new VeiModeloDmsModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoProductPriceService(ILogger<IntegracaoProductPriceService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de obter Modelo PRIRALOR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de obter Modelo PRIRALOR."); });
            await DTO.Models.Fabrica.PRIRALOR.Authentication.AccessTokenModel.WaitForToken();

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de obter Modelo PRIRALOR.");
                await DoIntegracaoProductPricePRIRALOR();
            }
        }
        private async Task DoIntegracaoProductPricePRIRALOR()
        {
            try
            {
                // The clears run before any load, so each cycle starts from empty tables. If a
                // clear throws, no later step runs in that cycle.
                await _veiModeloDmsModulo.LimparDadosTabelaVeiModeloTemporaryPRIRALOR();
                await _priceModulo.LimparDadosTabelaRetailPrice();
                await _productModulo.LimparDadosTabelaTemporariaProductModelo();

                // These steps run in a fixed order: prices, then products, then the DMS
                // integration. A failure partway leaves the tables partly filled until the next
                // cycle clears them again.
                await _priceModulo.GetPriceDataFromPRIRALOR();
                await _productModulo.GetProductDataFromPRIRALOR();
                await _veiModeloDmsModulo.IntegrationWithVeiModeloDMS();

                _logger.LogDebug("Atualização Modelo PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorProductPriceService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao obter Modelo PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorProductPriceService", "E", ex.Message);
            }

            // The five-minute wait follows success and failure alike. It does not take the
            // stopping token.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
