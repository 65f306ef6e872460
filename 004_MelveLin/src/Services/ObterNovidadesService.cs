/*
 * Calls NovidadesModulo.AtualizaNovidades in a loop until the host stops. After each call it
 * records S or E in service monitoring and then waits 15 minutes, whether or not the call failed.
 * A failing call is logged and does not end the loop.
 */
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ObterNovidadesService : BackgroundService
    {
        private readonly ILogger<ObterNovidadesService> _logger;
        /// <summary>
        /// One module instance is reused across all passes.
        /// </summary>
        private NovidadesModulo resgateModulo = new NovidadesModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public ObterNovidadesService(ILogger<ObterNovidadesService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields so the host's startup is not held up by the first synchronous call.
            await Task.Yield();
            _logger.LogDebug(message: "Inicializando serviço de obter novidades.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug(message: "Finalizando serviço de obter novidades.");

                return;
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug(message: "Efetuando processo de obter novidades.");
                await DoAtualizaNovidades();
            }
        }

        private async Task DoAtualizaNovidades()
        {
            try
            {
                // Exceptions from this call are caught below and only change the status recorded
                // for this pass.
                resgateModulo.AtualizaNovidades();

                _logger.LogDebug(message: "Atualização de novidades realizada");
                MonitoramentoModulo.GravaLog("ObterNovidadesService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug(message: "Erro ao obter novidades: " + ex.Message);
                MonitoramentoModulo.GravaLog("ObterNovidadesService", "E", ex.Message);
            }

            // A fixed 15-minute pace after both outcomes; cancellation is noticed only after this
            // wait ends.
            await Task.Delay(TimeSpan.FromMinutes(15));
        }
    }
}
