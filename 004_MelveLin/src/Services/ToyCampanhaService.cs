/*
 * Background service that, every ten minutes, calls ToyCampanhaModulo.ResgateCampanhas and logs
 * each pass at debug level. An exception is logged and the loop carries on with the next pass.
 */
using MelveLin.Fabrica.Selrozo.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ToyCampanhaService : BackgroundService
    {
        private readonly ILogger<ToyCampanhaService> _logger;
        private ToyCampanhaModulo resgateModulo = new ToyCampanhaModulo();

        public ToyCampanhaService(ILogger<ToyCampanhaService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields first so the host's start call returns before the loop begins.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de Resgate de Campanhas T-DOS.");

            stoppingToken.Register(() =>
                        _logger.LogDebug($"Finalizando serviço de Resgate de Campanhas T-DOS."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Resgate de Campanhas T-DOS.");

                await EfetuaResgateSelrozo();
            }
        }

        private async Task EfetuaResgateSelrozo()
        {
            try
            {
                resgateModulo.ResgateCampanhas();

                _logger.LogDebug("Resgate de Campanhas T-DOS efetuado.");
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao efetuar resgate de Campanhas T-DOS: " + ex.Message);
            }

            // The ten-minute wait follows successful and failed passes alike. It isn't tied to
            // stoppingToken, so a stop is noticed only after it ends.
            await Task.Delay(TimeSpan.FromMinutes(10));
        }
    }
}
