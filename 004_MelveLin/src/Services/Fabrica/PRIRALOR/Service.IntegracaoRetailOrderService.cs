/*
 * Every five minutes, sends PRIRALOR retail order details and then delivery data. It starts after
 * the first access-token wait. Each cycle records "S" or "E" in monitoring under
 * "IntegracaoPriralorRetailOrderService".
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    public class IntegracaoRetailOrderService : BackgroundService
    {
        private readonly ILogger<IntegracaoRetailOrderService> _logger;
        private readonly RetailOrderModulo _modulo = new RetailOrderModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoRetailOrderService(ILogger<IntegracaoRetailOrderService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de enviar Retail Order Detail e Delivery PRIRALOR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de enviar Retail Order Detail e Delivery PRIRALOR."); });
            // The token wait happens once, before the loop. Later cycles do not check for the
            // token.
            await DTO.Models.Fabrica.PRIRALOR.Authentication.AccessTokenModel.WaitForToken();

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de enviar Retail Order Detail e Delivery PRIRALOR.");
                await DoIntegracaoRetailOrderPRIRALOR();
            }
        }

        private async Task DoIntegracaoRetailOrderPRIRALOR()
        {
            try
            {
                // Details are sent before deliveries. If the details call throws, the delivery
                // send is skipped for that cycle and retried only in the next one.
                await _modulo.SendRetailOrderDetailsData();
                await _modulo.SendRetailOrderDeliveryData();

                _logger.LogDebug("Atualização Retail Order PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorRetailOrderService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao enviar Retail Order PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorRetailOrderService", "E", ex.Message);
            }

            // Applied after every cycle, whether it succeeded or failed. Shutdown is noticed only
            // after the wait ends.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
