/*
 * Runs a hosted loop that calls RenaveModulo.ExecucaoServicoEnviaChave. Each round writes "S", or
 * "E" with the error message, to the monitoring log under "RenaveEnviaChaveService" and then waits
 * 2 minutes. Failures are caught inside each round, so the loop keeps running until stop is
 * requested.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class RenaveEnviaChaveService : BackgroundService
    {
        private readonly ILogger<RenaveService> _logger;

        /// <summary>
        /// This RenaveModulo instance belongs to this service alone; RenaveService creates its own.
        /// Both modules here are reused by every round.
        /// </summary>
        private RenaveModulo renaveModulo = new RenaveModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public RenaveEnviaChaveService(ILogger<RenaveService> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(System.Threading.CancellationToken stoppingToken)
        {
            // Yielding lets the host finish starting before the first round runs.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço Envia Chave Renave.");

            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço Envia Chave Renave.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço Envia Chave Renave.");
                await DoSevicoRenave();
            }
        }

        private async Task DoSevicoRenave()
        {
            // Faz operação normalmente

            try
            {
                // If this call throws, the success debug line and the "S" record are skipped and
                // the catch writes "E" instead.
                renaveModulo.ExecucaoServicoEnviaChave();
                _logger.LogDebug("Serviço Envia Chave Renave realizado");
                MonitoramentoModulo.GravaLog("RenaveEnviaChaveService", "S", string.Empty);
            }
            catch (Exception err)
            {
                _logger.LogDebug("Erro Serviço Envia Chave Renave: " + err.Message);
                MonitoramentoModulo.GravaLog("RenaveEnviaChaveService", "E", err.Message);
            }

            // The 2-minute wait applies after both success and failure.
            await Task.Delay(TimeSpan.FromMinutes(2));
        }
    }
}
