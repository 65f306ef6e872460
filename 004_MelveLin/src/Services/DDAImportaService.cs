/*
 * Imports DDA data for each Stone account whose SituacaoDDA is "AUTORIZADO", but only on weekdays
 * during three one-hour local-time windows. The pass reloads the account list each time, tries
 * every account on its own, and collects the failures. It then turns them into a single exception,
 * so the pass ends with exactly one monitoring entry: "S" when no account failed, "E" otherwise.
 * proximaExecucao keeps an hourly cadence in UTC between passes. The hour between passes and the
 * hour-wide inclusive windows are meant to line up, so changing either can make a window get no
 * pass.
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text;
using MelveLin.Geral.Modulos;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models;

namespace MelveLin.Services
{
    public class DDAImportaService : BackgroundService
    {
        private readonly ILogger<DDAImportaService> _logger;

        private StoneOpenBankingModulo stoneOpenBankingModulo = new StoneOpenBankingModulo();

        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        /// <summary>
        /// Starts at construction time and advances one hour per pass. It is only touched by
        /// DoDDAImportaService, which runs sequentially, so it needs no locking.
        /// </summary>
        private DateTime proximaExecucao = DateTime.UtcNow;

        public DDAImportaService(ILogger<DDAImportaService> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // ExecuteAsync is synchronous until its first await; yielding keeps host startup from
            // waiting on the loop.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de importação DDA.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de importação DDA."); });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de importação DDA.");

                await DoDDAImportaService();
            }
        }

        private async Task DoDDAImportaService()
        {
            try
            {
                // Set when any account throws; it decides, after the loop, whether the pass is
                // reported as failed.
                bool condition = false;
                string mensagemErro = "";
                StringBuilder mensagemContas = new StringBuilder();

                // The list is fetched on every pass, even outside the windows. When it is empty
                // the loop does nothing and the pass records "S".
                List<FinContaStoneModel> listaContasStone = new FinContaStoneModulo().BuscaListaContasStone();
                for (int i = 0; i < listaContasStone.Count; i++)
                {
                    try
                    {
                        // DayOfWeek numbers Sunday as 0 and Saturday as 6, so 1 to 5 means Monday
                        // to Friday. The day and time are read again for each account, so a long
                        // pass can cross a window boundary part-way through.
                        if ((int)DateTime.Today.DayOfWeek >= 1 && ((int)DateTime.Today.DayOfWeek <= 5))
                        {
                            // Verifica se o horario esta dentro do range 7,11,15
                            if (((DateTime.Now.TimeOfDay >= new TimeSpan(07, 00, 00)) && (DateTime.Now.TimeOfDay <= new TimeSpan(08, 00, 00))) || ((DateTime.Now.TimeOfDay >= new TimeSpan(11, 00, 00)) && (DateTime.Now.TimeOfDay <= new TimeSpan(12, 00, 00))) || ((DateTime.Now.TimeOfDay >= new TimeSpan(15, 00, 00)) && (DateTime.Now.TimeOfDay <= new TimeSpan(16, 00, 00))))
                            {
                                // Verifica se a conta está cadastrada na stone e com a situacao DDA = AUTORIZADA
                                if (listaContasStone[i].SituacaoDDA == "AUTORIZADO")
                                {
                                    // Serviço de importação de DDA
                                    stoneOpenBankingModulo.ExecucaoServicoDDAImportaService(listaContasStone[i]);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each failing account is appended to mensagemContas, but mensagemErro is
                        // overwritten, so only the last failure's message reaches the final
                        // exception.
                        condition = true;
                        mensagemErro = ex.Message;
                        mensagemContas.Append(" " + listaContasStone[i]);
                    }
                }
                // Thrown after all accounts were tried, so one bad account does not stop the rest,
                // yet the pass is still recorded as "E".
                if (condition == true)
                    throw new Exception("Erro na verificação das contas:" + mensagemContas.ToString() + mensagemErro);

                _logger.LogDebug("Serviço importação de DDA realizado");
                MonitoramentoModulo.GravaLog("DDAImportaService", "S", string.Empty);

            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, "Erro Serviço importação DDA: ", ex.Message);
                MonitoramentoModulo.GravaLog("DDAImportaService", "E", ex.Message);
            }
            // Example: started at 10:00 UTC, a pass ending at 10:00:30 sets 11:00 and waits 59.5
            // minutes. A pass ending at 11:10 gets a negative wait, so it skips the delay and
            // restarts the schedule from now; the next pass then begins at once.
            proximaExecucao = proximaExecucao.AddHours(1);
            TimeSpan espera = proximaExecucao - DateTime.UtcNow;
            if (espera > TimeSpan.Zero)
                await Task.Delay(espera);
            else
                proximaExecucao = DateTime.UtcNow;
        }
    }
}
