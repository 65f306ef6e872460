/*
 * Background service that, in each pass, reads the datamart parameter rows and, for every company
 * and branch, runs the transmissions whose flags are set, logging each success to the logger and
 * to GerMonitoramentoServicoModulo. Service orders, parts, labour entries, stock and quotes go
 * through one DatamartObvavexOSModulo created per row. The three invoice feeds each build a
 * DataMartObvavexNotasFiscaisModulo with a type code. The wait between passes comes from the rows'
 * IntervaloExecucaoService, falling back to five minutes.
 */
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.Fabrica.Cherry.Modulo;
using MelveLin.Fabrica.Obvavex.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    /// <summary>
    /// Sends the dealership data enabled for each company and branch to the Obvavex datamart, one
    /// feed per "S" flag in that branch's parameters.
    /// </summary>
    public class IntegracaoDatamartObvavexService : BackgroundService
    {
        private readonly ILogger<IntegracaoDatamartObvavexService> _logger;
        /// <summary>
        /// Both modules are created once in the constructor and reused across all passes; only the
        /// per-branch modules are rebuilt for each row.
        /// </summary>
        private readonly GerMonitoramentoServicoModulo _monitoramentoModulo;
        private readonly DatamartObvavexModulo _obvavexModulo;

        public IntegracaoDatamartObvavexService(ILogger<IntegracaoDatamartObvavexService> logger)
        {
            _logger = logger;
            _monitoramentoModulo = new GerMonitoramentoServicoModulo();
            _obvavexModulo = new DatamartObvavexModulo();
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de integração Datamart Obvavex.");

            stoppingToken.Register(() =>
               _logger.LogDebug("Finalizando serviço de integração Datamart Obvavex.")
            );

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Datamart Obvavex.");
                await DoIntegracaoDatamartObvavex();
            }
        }

        private async Task DoIntegracaoDatamartObvavex()
        {
            // Reset to five minutes each pass and declared outside the try, so the delay still
            // uses it after an exception. Any row with a positive IntervaloExecucaoService
            // overwrites it, so the last such row wins: rows with 10, null and 3 give a 3-minute
            // wait.
            int intervaloExecucao = 5;

            // One try covers the whole loop, so an exception from any row or feed skips the
            // remaining feeds of that row and every later row until the next pass.
            try
            {
                var chePrametros = _obvavexModulo.ObterListaParametros();
                // An empty parameter list sends nothing, and the pass just waits the default five
                // minutes.
                if (chePrametros.Any())
                {
                    foreach (var param in chePrametros)
                    {
                        // Empresa and Revenda reach this module as strings and are parsed with
                        // Int32.Parse for each model below. A value that is not an integer throws
                        // FormatException and ends the pass.
                        var datamartObvavexOSModulo = new DatamartObvavexOSModulo(param.Empresa.ToString(), param.Revenda.ToString());

                        if (param.IntervaloExecucaoService != null && param.IntervaloExecucaoService > 0)
                        {
                            intervaloExecucao = (int)param.IntervaloExecucaoService;
                        }

                        // Each flag is compared with exactly "S", so any other value, a lowercase
                        // "s" or null skips that feed. Feeds run in the fixed order written here.
                        if (param.ApiIntegradorPosPecas == "S")
                        {
                            datamartObvavexOSModulo.TrasmitirOSPecas(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão Peças OS realizada");
                            // Success entries pass the descriptive message as GravaLog's first
                            // argument, while the error path passes the service name.
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão Peças OS Peças realizada", "S", string.Empty);
                        }

                        if (param.ApiIntegradorPosOficina == "S")
                        {
                            datamartObvavexOSModulo.TrasmitirServicos(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de Serviços realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão Serviços realizado com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorPosOs == "S")
                        {
                            datamartObvavexOSModulo.TrasmitirOrdemServico(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de Ordems de Serviços realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de Ordems de Serviços realizado com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorEstoquePecas == "S")
                        {
                            datamartObvavexOSModulo.TransmitirEstoquePecas(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de Estoque de Peças realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de Estoque de Peças realizado com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorApontamento == "S")
                        {
                            datamartObvavexOSModulo.TrasmitirOSApontamentos(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão Apontamentos OS");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão Apontamentos OS ", "S", string.Empty);
                        }

                        if (param.ApiIntegradorPosOrcaPecas == "S")
                        {
                            datamartObvavexOSModulo.TransmitirOrcamentoPecas(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de Peças de Ordem de Serviços realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de Peças de Ordem de Serviços realizada com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorEstoqueVei == "S")
                        {
                            datamartObvavexOSModulo.TransmitirEstoqueVeiculos(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de Estoque de Veículos realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de Estoque de Veículos realizado com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorPosOrcaServi == "S")
                        {
                            datamartObvavexOSModulo.TransmitirOrcaServicos(new DadosFabricaModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda) });
                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de Orçamento de Serviços realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de Orçamento de Serviços realizado com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorNfPecas == "S")
                        {
                            // Invoice feeds use the type code "P" for parts, "S" for services and
                            // "G" for the general feed, matching their log messages, and each
                            // builds a new module per call.
                            var obvavexModulo = new DataMartObvavexNotasFiscaisModulo(new NotaFiscalDadosModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda), TipoNotaFiscalIntegrar = "P" });
                            obvavexModulo.TransmitirNotasFiscais();

                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de notas fiscais de peças realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de notas de fiscais de peças realizado com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorNfServicos == "S")
                        {
                            var obvavexModulo = new DataMartObvavexNotasFiscaisModulo(new NotaFiscalDadosModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda), TipoNotaFiscalIntegrar = "S" });
                            obvavexModulo.TransmitirNotasFiscais();

                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de notas fiscais de serviços realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de notas fiscais de serviços realizado com sucesso", "S", string.Empty);
                        }

                        if (param.ApiIntegradorNfGeral == "S")
                        {
                            var obvavexModulo = new DataMartObvavexNotasFiscaisModulo(new NotaFiscalDadosModel { Empresa = Int32.Parse(param.Empresa), Revenda = Int32.Parse(param.Revenda), TipoNotaFiscalIntegrar = "G" });
                            obvavexModulo.TransmitirNotasFiscais();

                            _logger.LogDebug("Integração Datamart Obvavex - Transmissão de notas fiscais realizada com sucesso");
                            _monitoramentoModulo.GravaLog($"Integração Datamart Obvavex - Transmissão de notas fiscais realizado com sucesso", "S", string.Empty);
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                // One error entry covers the whole pass, with no note of which row or feed failed;
                // successes already recorded in this pass stay recorded.
                _logger.LogDebug("Erro ao integrar com DatamartObvavex: " + erro.Message);
                _monitoramentoModulo.GravaLog("IntegracaoDatamartObvavexService", "E", erro.Message);
            }

            // Waits intervaloExecucao minutes. The delay takes no stopping token, so shutdown is
            // only seen after it elapses.
            await Task.Delay(TimeSpan.FromMinutes(intervaloExecucao));
        }
    }
}
