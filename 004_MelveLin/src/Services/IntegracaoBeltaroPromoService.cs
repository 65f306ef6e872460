/*
 * Calls the Beltaro Promo engine in a loop until the host stops, waiting five minutes after each
 * call whether it succeeded or failed. One engine instance, created with the service, is reused by
 * every pass.
 */
using MelveLin.Application.BeltaroPromo.Motor;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class IntegracaoBeltaroPromoService : BackgroundService
    {
        private readonly ILogger<IntegracaoBeltaroPromoService> _logger;
        private BeltaroPromoMotorModulo beltaroPromoMotorModulo = new BeltaroPromoMotorModulo();
        public IntegracaoBeltaroPromoService(ILogger<IntegracaoBeltaroPromoService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de integração com a Beltaro Promo.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração com a Beltaro Promo."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de integração com a Beltaro Promo.");
                await EfetuaIntegracaoBeltaroPromo();
            }
        }

        private async Task EfetuaIntegracaoBeltaroPromo()
        {

            try
            {
                beltaroPromoMotorModulo.ProcessarIntegracaoBeltaroPromo();

                _logger.LogDebug("Integração com a Beltaro Promo efetuada.");
            }
            catch (Exception e)
            {
                // Errors only reach the debug log. No monitor record is written on either path,
                // and the loop carries on.
                _logger.LogDebug("Erro ao efetuar integração com a Beltaro Promo: " + e.Message);
            }
            // The wait ignores the stopping token, so a stop request takes effect only after it
            // ends.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
