/*
 * Runs the GNRE routine every five minutes until the host stops, building a new module on each
 * pass and writing "S" or "E" to the service monitor. The five-minute wait does not take the
 * stopping token, so a stop request is seen only when it ends.
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class IntegracaoGnreService : BackgroundService
    {
        private readonly ILogger<IntegracaoGnreService> _logger;
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoGnreService(ILogger<IntegracaoGnreService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yielding first keeps host startup from waiting on the first routine run.
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de integração GNRE.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração GNRE."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de integração GNRE.");
                await EfetuaIntegracaoGnre();
            }
        }

        private async Task EfetuaIntegracaoGnre()
        {
            try
            {
                var integracaoGnreModulo = new IntegracaoGnreModulo();
                integracaoGnreModulo.RotinaGnre();
                // The forced collection runs only after RotinaGnre returns; when it throws,
                // control jumps to the catch and no collection is forced.
                GC.Collect();

                _logger.LogDebug("Integração GNRE efetuada.");
                MonitoramentoModulo.GravaLog("IntegracaoGnreService", "S",string.Empty); 
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao efetuar integração GNRE: " + e.Message);
                MonitoramentoModulo.GravaLog("IntegracaoGnreService", "E",e.Message); 
            }
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
