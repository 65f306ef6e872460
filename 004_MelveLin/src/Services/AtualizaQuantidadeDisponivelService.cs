/*
 * Runs a background loop that, every five minutes, checks whether the local clock is in an
 * overnight window and whether this service's last recorded execution falls on an earlier day;
 * when both hold, it writes a monitoring record and calls
 * AtualizaQuantidadeDisponivelTodasRevendas. ExecuteAsync only repeats passes until the host
 * stops. DoAtualizaQuantidadeDisponivel does one pass and then waits. NOME_SERVICO keys both the
 * last-run lookup and the monitoring records.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MelveLin.Pecas.Modulos;
using MelveLin.Geral.Modulos;

namespace MelveLin.Services
{
    public class AtualizaQuantidadeDisponivelService : BackgroundService
    {
        /// <summary>
        /// Both GetDtaUltimaExecucao and GravaLog receive this key, so changing it changes which
        /// history the once-per-day check reads.
        /// </summary>
        private const string NOME_SERVICO = "AtualizaQuantidadeDisponivelService";

        private readonly ILogger<AtualizaQuantidadeDisponivelService> _logger;

        private readonly AtualizaSaldosModulo _atualizaSaldosModulo = new AtualizaSaldosModulo();
        private readonly GerMonitoramentoServicoModulo _gerMonitoramentoServicoModulo = new GerMonitoramentoServicoModulo();

        public AtualizaQuantidadeDisponivelService(ILogger<AtualizaQuantidadeDisponivelService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // ExecuteAsync runs synchronously up to its first await, so yielding here lets host
            // startup continue instead of waiting on this loop.
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de atualização da quantidade disponível dos itens.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de atualização da quantidade disponível dos itens."); });

            // Cancellation is checked only between passes, and the delay inside a pass does not
            // take the token, so a stop request takes effect after the current wait ends.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de atualização da quantidade disponível dos itens.");

                await DoAtualizaQuantidadeDisponivel();
            }
        }

        private async Task DoAtualizaQuantidadeDisponivel()
        {
            try
            {
                // The window crosses midnight, so it needs OR instead of AND: 23:30 passes the
                // first test, 03:59 passes the second, and 12:00 fails both.
                if (DateTime.Now.TimeOfDay > new TimeSpan(20, 0, 0) || DateTime.Now.TimeOfDay < new TimeSpan(4, 0, 0))
                {
                    // Only the date part is compared. A last run at 21:00 yesterday gives
                    // yesterday < today, so the pass runs. A window that crosses midnight can
                    // therefore pass this check once before and once after midnight.
                    if (_gerMonitoramentoServicoModulo.GetDtaUltimaExecucao(NOME_SERVICO).Date < DateTime.Today)
                    {
                        // The success record is written before the update. If the update throws,
                        // the catch adds an "E" record after this one.
                        _gerMonitoramentoServicoModulo.GravaLog(NOME_SERVICO, "S", string.Empty);                
                        _atualizaSaldosModulo.AtualizaQuantidadeDisponivelTodasRevendas();
                        _logger.LogDebug("Atualização da quantidade disponível dos itens realizada.");
                    }
                }                
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao atualizar quantidade disponível dos itens - " + e.Message);
                _gerMonitoramentoServicoModulo.GravaLog(NOME_SERVICO, "E", e.Message);
            }

            // The wait sits outside the try, so passes stay five minutes apart after both success
            // and failure.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }

}
