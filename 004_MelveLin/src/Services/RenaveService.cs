/*
 * Runs a hosted loop that, every 30 minutes, calls RenaveModulo.DeletaDocumento with null and then
 * ExecucaoServicoRenave. The result is written to the monitoring log under "RenaveService" as "S",
 * or as "E" with the error message. Exceptions are caught per round, so the loop continues until
 * stop is requested.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class RenaveService : BackgroundService
    {
        private readonly ILogger<RenaveService> _logger;

        /// <summary>
        /// This module instance is created with the service, reused by every round, and separate
        /// from the one in RenaveEnviaChaveService.
        /// </summary>
        private RenaveModulo renaveModulo = new RenaveModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public RenaveService(ILogger<RenaveService> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(System.Threading.CancellationToken stoppingToken)
        {
            // Yielding lets the host finish starting before the first round runs.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço Renave.");

            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço Renave.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço Renave.");
                await DoSevicoRenave();
            }
        }

        private async Task DoSevicoRenave()
        {
            // Faz operação normalmente

            try
            {
                // This call runs first. If it throws, ExecucaoServicoRenave is skipped for this
                // round and an "E" record is written.
                renaveModulo.DeletaDocumento(null);
                renaveModulo.ExecucaoServicoRenave();
                _logger.LogDebug("Serviço Renave realizado");
                MonitoramentoModulo.GravaLog("RenaveService", "S", string.Empty);
            }
            catch (Exception err)
            {
                _logger.LogDebug("Erro Serviço Renave: " + err.Message);
                MonitoramentoModulo.GravaLog("RenaveService", "E", err.Message);
            }

            // The 30-minute wait follows both outcomes.
            await Task.Delay(TimeSpan.FromMinutes(30));
        }
    }
}
