/*
 * Refreshes Drabetix recall data once a day. Each pass loads the dealer parameter list and calls
 * the recall update for each company/dealer pair until one returns true, then logs the outcome and
 * records the pass as S. It then sleeps until the next local midnight. An empty list is recorded
 * as E and retried after an hour, and exceptions are retried after an hour as well.
 */
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    /// <summary>
    /// Hosted worker that refreshes Drabetix recall data once a day, shortly after midnight local
    /// time.
    /// </summary>
    public class NisServiceTabletAtualizaRecallService : BackgroundService
    {
        private readonly ILogger<NisServiceTabletAtualizaRecallService> _logger;
        /// <summary>
        /// Reused on every pass; ObterListaDdt is called with null each time, so changes to the
        /// dealer list apply from the next pass.
        /// </summary>
        private NisParametroModulo nisParModulo = new NisParametroModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public NisServiceTabletAtualizaRecallService(ILogger<NisServiceTabletAtualizaRecallService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug(message: "Inicializando serviço de atualizar dados de recall da Drabetix.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug(message: "Finalizando serviço de atualizar dados de recall da Drabetix.");

                return;
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug(message: "Efetuando processo de atualizar dados de recall da Drabetix.");
                await DoAtualizaRecall();
            }
        }

        private async Task DoAtualizaRecall()
        {
            try
            {
                var listaParametros = nisParModulo.ObterListaDdt(null);

                if (listaParametros != null && listaParametros.Count > 0)
                {
                    bool resultado = false;

                    foreach (var item in listaParametros)
                    {
                        // Stops at the first pair whose update returns true, so later pairs are
                        // not called on that pass. Null is passed as the update's only argument.
                        if (new NisServiceTabletModulo(item.Empresa, item.Revenda).AtualizaDadosRecall(null))
                        {
                            resultado = true;
                            break;
                        }
                    }

                    // Only chooses the debug message; monitoring below records S whether or not
                    // any update returned true.
                    if (resultado)
                    {
                        _logger.LogDebug(message: "Atualização de dados de recall Drabetix finalizada com sucesso.");
                    }
                    else
                    {
                        _logger.LogDebug(message: "Atualização de dados de recall Drabetix finalizada com erros. Consulte SisLog para mais detalhes.");
                    }

                    MonitoramentoModulo.GravaLog("AtualizaDadosRecallDrabetixService", "S", string.Empty);

                    // Next midnight is found by adding a day and then truncating to 00:00:00. For
                    // example, at 22:40 on the 5th the target is 00:00 on the 6th and the wait is
                    // 1h20m.
                    DateTime dataBrirazo = DateTime.Now.AddDays(1);
                    dataBrirazo = new DateTime(dataBrirazo.Year, dataBrirazo.Month, dataBrirazo.Day, 0, 0, 0);
                    // Now is read again here, so the wait is measured from after the updates
                    // finished.
                    await Task.Delay(dataBrirazo - DateTime.Now);
                }
                else
                {
                    // Having no dealers configured is recorded as an error in monitoring.
                    MonitoramentoModulo.GravaLog("AtualizaDadosRecallDrabetixService", "E", string.Empty);
                    _logger.LogDebug(message: "Nenhuma revenda configurada. Atualização de dados de recall Drabetix finalizada.");

                    await Task.Delay(TimeSpan.FromHours(1));
                }
            }
            catch (Exception ex)
            {
                // An exception waits one hour before the loop retries.
                _logger.LogDebug(message: "Erro ao atualizar dados de recall Drabetix: " + ex.Message);
                MonitoramentoModulo.GravaLog("AtualizaDadosRecallDrabetixService", "E", ex.Message);

                await Task.Delay(TimeSpan.FromHours(1));
            }
        }
    }
}
