/*
 * Every ten minutes, on weekdays between 06:00 and 17:00 local time, runs Stone barcode
 * integration for each account that has SituacaoDDA "AUTORIZADO" and IntegrarCodBarrasAutomatico
 * "S". ExecuteAsync repeats passes until the host stops. DoDDAIntegraCodBarras loads the account
 * list, filters it and calls StoneOpenBankingModulo for each account that qualifies. Unlike the
 * other DDA passes, it has no per-account error handling and writes no success record, so the
 * monitoring history holds only "E" entries.
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models;

namespace MelveLin.Services
{
    public class DDAIntegraCodBarrasService : BackgroundService
    {
        private readonly ILogger<DDAIntegraCodBarrasService> _logger;

        /// <summary>
        /// Readonly and created once; every pass and every account goes through this same instance.
        /// </summary>
        private readonly StoneOpenBankingModulo stoneOpenBankingModulo = new StoneOpenBankingModulo();

        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public DDAIntegraCodBarrasService(ILogger<DDAIntegraCodBarrasService> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields so host startup can continue before the loop runs.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de integração de código de barras DDA.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de integração de código de barras DDA."); });

            // The token is checked only between passes; the ten-minute delay is not cancellable.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração de código de barras DDA.");

                await DoDDAIntegraCodBarras();
            }
        }

        private async Task DoDDAIntegraCodBarras()
        {
            try
            {
                // The time window is evaluated once per pass, before the loop, so every account in
                // a pass sees the same answer even if the pass crosses 17:00. Both ends are
                // inclusive: 17:00:00 passes, 17:00:01 does not.
                bool condition = (DateTime.Now.TimeOfDay >= new TimeSpan(06, 00, 00)) && (DateTime.Now.TimeOfDay <= new TimeSpan(17, 00, 00));

                // Fetched on every pass, even outside the window; an empty list means no calls and
                // no record at all.
                List<FinContaStoneModel> listaContasStone = new FinContaStoneModulo().BuscaListaContasStone();
                for (int i = 0; i < listaContasStone.Count; i++)
                {
                    // DayOfWeek is 0 for Sunday and 6 for Saturday, so 1 to 5 limits processing to
                    // Monday through Friday.
                    if ((int)DateTime.Today.DayOfWeek >= 1 && ((int)DateTime.Today.DayOfWeek <= 5))
                    {
                        // Verifica se o horario esta dentro do range 6,17
                        if (condition)
                        {
                            // Verifica se a conta está cadastrada na stone e com a situacao DDA = AUTORIZADA
                            // Verifica se a integracao automatica está configurada como S-SIM
                            if (listaContasStone[i].SituacaoDDA == "AUTORIZADO" && listaContasStone[i].IntegrarCodBarrasAutomatico == "S")
                            {
                                // Serviço de integração de código de barras DDA
                                stoneOpenBankingModulo.ExecucaoServicoDDAIntegraCodBarras(listaContasStone[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                 // The prefixed text is both logged and stored, so the stored "E" message starts
                 // with the same prefix as the log line.
                 var msgErro = "Erro Serviço integração DDA: " + ex.Message;
                _logger.LogDebug(ex, msgErro, msgErro);
                MonitoramentoModulo.GravaLog("DDAIntegraCodBarrasService", "E", msgErro);
            }
            // Runs after both the normal and the error path, spacing passes ten minutes apart.
            await Task.Delay(TimeSpan.FromMinutes(10));
        }
    }
}
