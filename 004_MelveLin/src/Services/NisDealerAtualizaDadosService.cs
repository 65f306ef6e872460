/*
 * Polls the Drabetix dealer system in passes: each pass reads the dealer parameter list, then for
 * every company/dealer pair queries leads, test drives and vehicle deliveries over one shared time
 * window, records the pass in service monitoring and waits. The end of each window that reaches
 * the end of its loop is kept in a field, so the next pass continues from it. Each of the three
 * queries has its own try, so one failing query is logged and the other two still run. Errors
 * outside them end the pass and wait 15 minutes, and an empty list waits an hour.
 */
using MelveLin.Application.Fabrica.Drabetix;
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
    /// Hosted worker that pulls leads, test drives and vehicle deliveries from the Drabetix dealer
    /// system for each configured company and dealer.
    /// </summary>
    public class NisDealerAtualizaDadosService : BackgroundService
    {
        private readonly ILogger<NisDealerAtualizaDadosService> _logger;
        /// <summary>
        /// Supplies the company/dealer list; ObterListaDdt is called again with null on every pass,
        /// so changes to the list apply from the next pass.
        /// </summary>
        private readonly NisParametroModulo nisParModulo = new NisParametroModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        /// <summary>
        /// End of the last completed window. It stays null until the first pass with a non-empty
        /// list reaches the end of its loop, and it is left unchanged when a pass fails in the
        /// outer try, so the next window then reaches back to it.
        /// </summary>
        private DateTime? ultimaDataConsulta;

        public NisDealerAtualizaDadosService(ILogger<NisDealerAtualizaDadosService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields so ExecuteAsync returns to the host before the first pass runs its
            // synchronous work.
            await Task.Yield();
            _logger.LogDebug(message: "Inicializando serviço de atualizar Dados Drabetix Dealer.");
            // Only logs when stop is requested; the loop reads the token just between passes,
            // after the current pass and its wait have finished.
            stoppingToken.Register(() =>
            {
                _logger.LogDebug(message: "Finalizando serviço de atualizar Dados Drabetix Dealer.");

                return;
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug(message: "Efetuando processo de atualizar Dados Drabetix Dealer.");
                await DoAtualizaDrabetixDealer();
            }
        }

        private async Task DoAtualizaDrabetixDealer()
        {
            try
            {
                var listaParametros = nisParModulo.ObterListaDdt(null);

                if (listaParametros != null && listaParametros.Count > 0)
                {
                    // Read once per pass so every dealer shares the same window end. For example,
                    // a 10:45 pass after one at 10:30 queries 10:30–10:45 for all dealers.
                    DateTime agora = DateTime.Now;
                    DateTime inicioJanela = ultimaDataConsulta ?? agora.AddMinutes(-15);

                    foreach (var item in listaParametros)
                    {
                        // A new module per pair binds the three queries below to that company and
                        // dealer.
                        NisDealerModulo nisDealerModulo = new NisDealerModulo(item.Empresa, item.Revenda);

                        // The query window runs from the end of the previous pass's window to the
                        // start of this pass; the first pass covers the last 15 minutes. E.g. at
                        // 10:30 the first window is 10:15–10:30.
                        DateTime dataInicio = agora;
                        DateTime dataFim = inicioJanela;

                        try
                        {
                            nisDealerModulo.ConsultaLeadsClientes(new ParametrosDealerModel
                            {
                                DataInicio = dataFim,
                                DataFim = dataInicio
                            });

                            _logger.LogDebug(message: $"Atualização de Leads Drabetix Dealer Empresa {item.Empresa} Revenda {item.Revenda} realizada.");
                        }
                        catch (Exception ex)
                        {
                            _logger.LogDebug(message: "Erro ao atualizar Leads Drabetix Dealer: " + ex.Message);
                            // Recorded with status E under a query-specific name, separate from
                            // the pass-level name used below.
                            MonitoramentoModulo.GravaLog("NisDealerAtualizaLeadsService", "E", ex.Message);
                        }

                        try
                        {
                            nisDealerModulo.ConsultaTestDrive(new ParametrosDealerModel
                            {
                                DataInicio = dataFim,
                                DataFim = dataInicio
                            });

                            _logger.LogDebug(message: $"Atualização de TestDrive Drabetix Dealer Empresa {item.Empresa} Revenda {item.Revenda} realizada.");
                        }
                        catch (Exception ex)
                        {
                            _logger.LogDebug(message: "Erro ao atualizar TestDrive Drabetix Dealer: " + ex.Message);
                            MonitoramentoModulo.GravaLog("NisDealerAtualizaTestDriveService", "E", ex.Message);
                        }

                        try
                        {
                            nisDealerModulo.ConsultaEntregaVeiculo(new ParametrosDealerModel
                            {
                                DataInicio = dataFim,
                                DataFim = dataInicio
                            });

                            _logger.LogDebug(message: $"Atualização de Entrega de Veiculo Drabetix Dealer Empresa {item.Empresa} Revenda {item.Revenda} realizada.");
                        }
                        catch (Exception ex)
                        {
                            _logger.LogDebug(message: "Erro ao atualizar Entrega de Veiculo Drabetix Dealer: " + ex.Message);
                            MonitoramentoModulo.GravaLog("NisDealerAtualizaEntregaVeiculoService", "E", ex.Message);
                        }
                    }

                    // Advances even if some queries failed, since the inner catches absorb those
                    // errors; those windows are not queried again.
                    ultimaDataConsulta = agora;
                    // Status S marks the whole pass as completed; per-query failures were already
                    // recorded under their own names above.
                    MonitoramentoModulo.GravaLog("NisAtualizaDealerService", "S", string.Empty);
                    _logger.LogDebug(message: "Atualização do Drabetix Dealer finalizada.");

                    // The outer catch also waits 15 minutes before the loop restarts.
                    await Task.Delay(TimeSpan.FromMinutes(15));
                }
                else
                {
                    MonitoramentoModulo.GravaLog("NisAtualizaDealerService", "S", string.Empty);
                    _logger.LogDebug(message: "Nenhuma revenda configurada. Atualização do Drabetix Dealer finalizada.");

                    // With no dealers configured, the list is read again after an hour.
                    await Task.Delay(TimeSpan.FromMinutes(60));
                }
            }
            catch (Exception ex)
            {
                _logger.LogDebug(message: "Erro ao atualizar Dados Drabetix Dealer: " + ex.Message);
                MonitoramentoModulo.GravaLog("NisAtualizaDealerService", "E", ex.Message);
                await Task.Delay(TimeSpan.FromMinutes(15));
            }
        }
    }
}
