/*
 * Runs the report manager as a host-managed loop. The constructor places a new process manager in
 * a static property of BeltaroAutoIntegradorRequestModulo and clears records once. Each pass of
 * ExecuteAsync then runs the manager, writes an S or E entry through the monitoring module, and
 * waits a number of minutes read from the parameters. Because the manager lives in a static
 * property, it must be set before ExecutaGerenciador runs; the constructor does this before the
 * loop can start.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services
{
    public class BeltaroAutoIntegradorService : BackgroundService
    {
        private const string APLICACAO = "Gerenciador de relatórios";

        private readonly ILogger<BeltaroAutoIntegradorService> _logger;
        private GerMonitoramentoServicoModulo monitoramentoModulo;
        private GerFilaParametroModulo gerFilaParametroModulo;
        public BeltaroAutoIntegradorService(ILogger<BeltaroAutoIntegradorService> demoservicelogger)
        {
            _logger = demoservicelogger;
            monitoramentoModulo = new GerMonitoramentoServicoModulo();
            gerFilaParametroModulo = new GerFilaParametroModulo();

            BeltaroAutoIntegradorRequestModulo.Gerenciador = new GerFilaProcessoModulo();
            // Runs during construction, before ExecuteAsync starts. Its errors are only logged, so
            // a failed deletion does not stop the service from being created.
            DeletaRegistros();
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Returns control to the host at once, so the synchronous work below does not hold up
            // host startup.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço do Gerenciador de relatórios.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço do Gerenciador de relatórios.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo do Gerenciador de relatórios.");
                await DoExecutaGerenciador();
            }
        }
        /// <summary>
        /// Efetua a execução dos relatórios.
        /// </summary>
        private async Task DoExecutaGerenciador()
        {
            try
            {
                BeltaroAutoIntegradorRequestModulo.ExecutaGerenciador();

                _logger.LogDebug("Geração dos relatórios realizada.");
                monitoramentoModulo.GravaLog("GerenciadorRelatorio", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao gerar os relatórios: " + ex.Message);
                monitoramentoModulo.GravaLog("GerenciadorRelatorio", "E", ex.Message);

            }

            // Obtém o período de execução do parâmetro, em minutos.
            int periodo = gerFilaParametroModulo.ObterPeriodoExecucao(1, 1);

            // This wait is outside the try. Zero minutes starts the next pass immediately, while a
            // negative value makes Task.Delay throw and ends ExecuteAsync.
            await Task.Delay(TimeSpan.FromMinutes(periodo));
        }

        private void DeletaRegistros()
        {
            try
            {
                BeltaroAutoIntegradorRequestModulo.DeletaRegistros();

                _logger.LogDebug("Exclusão dos relatórios realizada.");
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao excluir os relatórios: " + ex.Message);

            }
        }
    }
}
