/*
 * Every fifteen minutes, until the host stops, calls DeletaSequenciasVelhas on a MonitorSqlModulo
 * held for the service's lifetime. ExecuteAsync repeats passes, and DeletaInformacoesMonitor runs
 * one pass: the call, a monitoring entry under "ExcluiInformacoesMonitorService" ("S" on a normal
 * return, "E" with the exception message otherwise), then the wait. An exception is logged and
 * recorded but never ends the loop, so the next pass tries again after the delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MelveLin.Parcerias.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Services
{
    public class ExcluiInformacoesMonitorService : BackgroundService
    {

        private readonly ILogger<ExcluiInformacoesMonitorService> _logger;

        /// <summary>
        /// One instance, reused by every pass.
        /// </summary>
        private MonitorSqlModulo moduloMonitorSql = new MonitorSqlModulo();

        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public ExcluiInformacoesMonitorService(ILogger<ExcluiInformacoesMonitorService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Lets host startup proceed before the loop starts.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de deletar informações antigas do monitor.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de deletar informações antigas do monitor."); });

            // Stop requests are only seen here, after the non-cancellable delay of the previous
            // pass finishes.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de deletar informações antigas do monitor.");

                await DeletaInformacoesMonitor();
            }
        }

        private async Task DeletaInformacoesMonitor()
        {

            try
            {
                moduloMonitorSql.DeletaSequenciasVelhas();
                _logger.LogDebug("Delete de informações antigas do monitor realizada");
                // Only reached if DeletaSequenciasVelhas returned without throwing.
                MonitoramentoModulo.GravaLog("ExcluiInformacoesMonitorService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao efetuar o delete de informações antigas do monitor: " + ex.Message);
                MonitoramentoModulo.GravaLog("ExcluiInformacoesMonitorService", "E", ex.Message);
            }            
            // Placed after the try/catch so both outcomes wait fifteen minutes before the next
            // delete.
            await Task.Delay(TimeSpan.FromMinutes(15));
        }

    }
}
