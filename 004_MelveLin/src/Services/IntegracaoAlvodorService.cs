/*
 * Every two minutes until the host stops, runs a full Alvodor sync pass over every parameter row,
 * pushing or pulling customers, groups, items, stock movements and pending orders for each row's
 * Empresa and Revenda. The five controllers are created once per pass and shared by all rows, and
 * the steps run in a fixed order for each row. Each pass ends with one monitor record: "S" when
 * every row finished, or "E" with the exception message otherwise. The delay does not watch the
 * stopping token, so shutdown waits for the current pause.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Controllers.Recapagem;
using MelveLin.Recapagem.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Recapagem;

namespace MelveLin.Services
{
    public class IntegracaoAlvodorService : BackgroundService
    {
        private readonly ILogger<IntegracaoAlvodorService> _logger;
        private JunParametroModulo ModuloParametros = new JunParametroModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoAlvodorService(ILogger<IntegracaoAlvodorService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Returning control before the synchronous work lets the host go on starting other
            // services.
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de integração Alvodor.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração Alvodor."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Alvodor.");
                await DoIntegracaoAlvodor();
            }
        }
        private async Task DoIntegracaoAlvodor()
        {
            try
            {
                JunIntegracaoClienteController junIntegracaoClienteController = null;
                JunIntegracaoGrupoController junIntegracaoGrupoController = null;
                JunIntegracaoItemController junIntegracaoItemController = null;
                JunIntegracaoMovimentoEstoqueController junIntegracaoMovimentoEstoqueController = null;
                JunIntegracaoPedidoController junIntegracaoPedidoController = null;

                var listaParametros = ModuloParametros.ObterListaCompletaJunParametro();
                // The throw in the else branch is what keeps the loop below from running with null
                // controllers.
                if (listaParametros != null && listaParametros.Count > 0)
                {
                    junIntegracaoClienteController = new JunIntegracaoClienteController();
                    junIntegracaoGrupoController = new JunIntegracaoGrupoController();
                    junIntegracaoItemController = new JunIntegracaoItemController();
                    junIntegracaoMovimentoEstoqueController = new JunIntegracaoMovimentoEstoqueController();
                    junIntegracaoPedidoController = new JunIntegracaoPedidoController();
                }
                else
                {
                    throw new BeltaroException("Parâmetros não configurados para integração Alvodor.");
                }

                // numeroParametro counts rows from 1 and is only read to pick out the first one.
                int numeroParametro = 1;
                foreach (JunParametroModel parametro in listaParametros)
                {
                    // EnviaCliente runs only for the first row; AtualizaCliente and the later
                    // steps run for every row.
                    if (numeroParametro == 1)
                    {
                        junIntegracaoClienteController.EnviaCliente(parametro.Empresa, parametro.Revenda);
                    }
                    junIntegracaoClienteController.AtualizaCliente(parametro.Empresa, parametro.Revenda);
                    junIntegracaoGrupoController.EnviaGrupo(parametro.Empresa, parametro.Revenda);
                    junIntegracaoGrupoController.AtualizaGrupo(parametro.Empresa, parametro.Revenda);
                    junIntegracaoItemController.EnviaItem(parametro.Empresa, parametro.Revenda);
                    // Any exception in these steps ends the pass there, skipping later steps and
                    // rows. The next pass, two minutes later, starts again from the first row.
                    junIntegracaoMovimentoEstoqueController.EnviaMovimentoEstoque(parametro.Empresa, parametro.Revenda, 0);
                    junIntegracaoMovimentoEstoqueController.BuscaMovimentoEstoque(parametro.Empresa, parametro.Revenda, 0);
                    junIntegracaoPedidoController.ProcessaPedidosPendentes(parametro.Empresa, parametro.Revenda, 0);
                    numeroParametro++;
                }
                _logger.LogDebug("Integração Alvodor realizada");
                MonitoramentoModulo.GravaLog("IntegracaoAlvodorService", "S",string.Empty);
            }
            catch (Exception e)
            {
                // Unlike the success path, failures go to both the debug log and the monitor.
                _logger.LogDebug("Erro ao integrar com Alvodor: " + e.Message);
                MonitoramentoModulo.GravaLog("IntegracaoAlvodorService", "E",e.Message); 
            }
            await Task.Delay(TimeSpan.FromMinutes(2));
        }
    }
}
