/*
 * Runs the GM outbounding process once a day for each configured company and dealer pair. Every 10
 * minutes it reloads the list of parameterized pairs, each with an automatic-download hour, and
 * checks each pair in turn. A pair runs only if its last recorded execution was on an earlier day
 * and the database clock has reached that hour. The same key, built from the process name plus the
 * pair, is used both to read the last execution and to record the "S" or "E" result. Errors in one
 * pair are caught there, so the remaining pairs still run in that pass.
 */
using MelveLin.Application.Fabrica.GM;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.GM
{
    public class GmcOutboundingService : BackgroundService
    {
        private readonly ILogger<GmcOutboundingService> _logger;
        public string NomeProcesso => GetType().Name;
        private readonly GerMonitoramentoServicoModulo _monitoramentoModulo = new();
        private readonly GmcParametroModulo gmcParametroModulo = new();
        private readonly FuncoesGerais _funcoesGerais = new();
        private readonly GmcOutboundingApplicationModulo _gmcOutbounding = new();
        /// <summary>
        /// Minutes between polling passes. A run can therefore start up to about this long after
        /// the configured hour, plus the time taken by earlier pairs in the same pass.
        /// </summary>
        private readonly int intervaloValidarExecucao = 10;

        public GmcOutboundingService(ILogger<GmcOutboundingService> logger)
        {
            _logger = logger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço GM Outbounding");
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    List<GmcWsTransmDdsParamModel> lsParametrosRevenda = _gmcOutbounding.SelecionaListaRevendasParametrizadas();
                    // A null list skips processing, but `continue` still passes through `finally`,
                    // so the 10-minute wait happens before the next attempt and the loop does not
                    // spin.
                    if (lsParametrosRevenda is null)
                    { continue; }
                    foreach (var parametrosRevenda in lsParametrosRevenda)
                    {
                        await ExecutarProcesso(parametrosRevenda.Empresa, parametrosRevenda.Revenda, parametrosRevenda.HoraDownloadAutomatico);
                    }

                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Erro ao executar serviço GM Outbounding");
                }
                finally
                {
                    // The wait is tied to the stopping token, so shutdown cancels it instead of
                    // waiting out the interval. The cancellation surfaces as an exception from
                    // `finally` and ends the loop.
                    await Task.Delay(TimeSpan.FromMinutes(intervaloValidarExecucao), stoppingToken);
                }
            }
        }
        private async Task ExecutarProcesso(int empresa, int revenda, int horaExecucao)
        {
            try
            {
                DateTime dataUltimaExecucao = _monitoramentoModulo.GetDtaUltimaExecucao(RetornaChaveProcesso(empresa, revenda));
                // A run is skipped without logging anything. Only an actual run or failure writes
                // a monitoring entry.
                if (PodeExecutarProcesso(dataUltimaExecucao, horaExecucao) == false) { return; }

                _logger.LogDebug("Inicializando serviço GM Outbounding. {Processo} {Empresa}.{Revenda}", NomeProcesso, empresa, revenda);
                _gmcOutbounding.ExecutarOutboundingBackgroundService(empresa, revenda);
                _monitoramentoModulo.GravaLog(RetornaChaveProcesso(empresa, revenda), "S", "");
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, "Erro serviço GM Outbounding. {Processo} {Empresa}.{Revenda}", NomeProcesso, empresa, revenda);
                _monitoramentoModulo.GravaLog(RetornaChaveProcesso(empresa, revenda), "E", ex.Message);
            }
            await Task.CompletedTask;
        }
        private bool PodeExecutarProcesso(DateTime dataUltimaExecucao, int horaExecucao)
        {
            DateTime dataAtual = _funcoesGerais.DataHoraBD();
            // Uses the database clock, not the local one. For example, with hour 6, a last run on
            // the previous day and a database time of 05:50, this returns false. At 06:00 it
            // returns true. Once a run is recorded with today's date, the date check fails until
            // the next day.
            if (dataUltimaExecucao.Date < dataAtual.Date && dataAtual.Hour >= horaExecucao)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// With NomeProcesso "GmcOutboundingService", company 1 and dealer 3, this gives
        /// "GmcOutboundingService-1.3".
        /// </summary>
        private string RetornaChaveProcesso(int empresa, int revenda)
        {
            return $"{NomeProcesso}-{empresa}.{revenda}";
        }
    }
}
