/*
 * Sends stock data to PRIRALOR every five minutes, starting after the first access-token wait.
 * Each cycle records "S" or "E" in monitoring under "IntegracaoPriralorStockService".
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    public class IntegracaoStockService : BackgroundService
    {
        private readonly ILogger<IntegracaoStockService> _logger;
        private readonly StockModulo _modulo = new StockModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoStockService(ILogger<IntegracaoStockService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de enviar Stock PRIRALOR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de enviar Stock PRIRALOR."); });
            // Waits once before the loop, so the first send waits until `WaitForToken` completes.
            await DTO.Models.Fabrica.PRIRALOR.Authentication.AccessTokenModel.WaitForToken();

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de enviar Stock PRIRALOR.");
                await DoIntegracaoStockPRIRALOR();
            }
        }
        private async Task DoIntegracaoStockPRIRALOR()
        {
            try
            {
                // A throw here is caught below, so a failed send never stops the loop. The next
                // attempt comes after the usual five-minute wait.
                await _modulo.SendStockDataToPRIRALOR();
                _logger.LogDebug("Atualização Stock PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorStockService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao enviar Stock PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorStockService", "E", ex.Message);
            }

            // Not tied to the stopping token, so a stop request takes effect only after this wait.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
