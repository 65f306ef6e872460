/*
 * Background service that, while ClientePiloto returns true, checks every five minutes whether
 * database update scripts are due and, if so, calls AtualizarBase.AtualizarGUID(true) and records
 * the outcome through GerMonitoramentoServicoModulo. Each pass of the ExecuteAsync loop goes
 * through DoExecutaScriptsGUID, which makes the check, catches every exception and then waits.
 * ClientePiloto's shown body returns false, so as written ExecuteAsync returns right after the
 * yield.
 */
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ExecutaScriptsGUIDService : BackgroundService
    {
        private const string NOME_SERVICO = "ExecutaScriptsGUIDService";

        private readonly ILogger<ExecutaScriptsGUIDService> _logger;
        private readonly GerDBVersaoModulo _gerDbVersaoModulo = new GerDBVersaoModulo((IMelveLinDbContext)null);
        private readonly GerMonitoramentoServicoModulo _gerMonitoramentoServicoModulo = new GerMonitoramentoServicoModulo();

        public ExecutaScriptsGUIDService(ILogger<ExecutaScriptsGUIDService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields so the rest runs asynchronously, and the host's start of this service returns
            // without waiting on the loop.
            await Task.Yield();

            if (ClientePiloto())
            {
                _logger.LogDebug("Iniciando serviço de execução de scripts de atualização da base de dados.");

                stoppingToken.Register(() =>
                   _logger.LogDebug("Finalizando serviço de execução de scripts de atualização da base de dados.")
                );

                while (!stoppingToken.IsCancellationRequested)
                {
                    _logger.LogDebug("Efetuando processo de execução de scripts de atualização da base de dados.");
                    await DoExecutaScriptsGUID();
                }
            }
        }

        private bool ClientePiloto()
        {
            return false;
        }

        private async Task DoExecutaScriptsGUID()
        {
            try
            {
                // All three checks must pass: scripts are due, HorarioRestrito returns true, and
                // no script run is already in progress. Otherwise the pass only waits.
                if (_gerDbVersaoModulo.DeveExecutarScriptsRelease() && _gerDbVersaoModulo.HorarioRestrito() && !_gerDbVersaoModulo.ExecutandoScripts())
                {
                    AtualizarBase.AtualizarGUID(true);
                    _gerMonitoramentoServicoModulo.GravaLog(NOME_SERVICO, "S", string.Empty);
                    _logger.LogDebug("Conclusão da execução de scripts de atualização da base de dados.");
                }
            }
            catch (Exception erro)
            {
                _logger.LogDebug("Erro ao executar scripts de atualização da base de dados - " + erro.Message);
                _gerMonitoramentoServicoModulo.GravaLog(NOME_SERVICO, "E", erro.Message);
            }

            // Runs after success, skip or failure alike, so passes are at least five minutes
            // apart. The delay takes no token, so a stop request is noticed only after it ends.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
