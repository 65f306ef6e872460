/*
 * Background service that calls GerSelectDmsModulo.ExecutaSqlSelect in a loop until the stopping
 * token is cancelled. Each run is recorded in GerMonitoramentoServicoModulo as "S" with an empty
 * message on success or "E" with the exception message on failure, and the service pauses fifteen
 * minutes between runs.
 */
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ExecutarSqlSelectService : BackgroundService
    {

        private readonly ILogger<ExecutarSqlSelectService> _logger;
        private GerSelectDmsModulo Modulo = new GerSelectDmsModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();


        public ExecutarSqlSelectService(ILogger<ExecutarSqlSelectService> demoservicelogger)
        {
            this._logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de executar Sqls de Select.");

            stoppingToken.Register(() =>
               _logger.LogDebug("Finalizando serviço de executar Sqls de Select.")
            );

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de executar Sqls de Select.");
                await DoAtualizaSqlSelect();
            }
        }

        /// <summary>
        /// Catches every exception, so one failed run never ends the ExecuteAsync loop; the failure
        /// is only logged and recorded.
        /// </summary>
        private async Task DoAtualizaSqlSelect()
        {
            try
            {
                Modulo.ExecutaSqlSelect();
                _logger.LogDebug("Execução dos Sqls de Select realizada");
                MonitoramentoModulo.GravaLog("ExecutarSqlSelectService", "S", string.Empty);
            }
            catch (Exception erro)
            {
                _logger.LogDebug("Erro ao executar Sqls de Select: " + erro.Message);
                MonitoramentoModulo.GravaLog("ExecutarSqlSelectService", "E", erro.Message);
            }

            // Reached on both paths, so runs start at least fifteen minutes apart. The delay
            // ignores the stopping token, so shutdown may wait for it to finish.
            await Task.Delay(TimeSpan.FromMinutes(15));
        }
    }
}
