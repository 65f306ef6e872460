using MelveLin.Controllers.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    /// <summary>
    /// Background worker that sends service orders to the RENNOTIA customer portal for every company and
    /// dealership that has it configured, then sleeps for the configured interval.
    /// </summary>
    public class IntegracaoRennotiaPortalClientesService : BackgroundService
    {
        private readonly ILogger<IntegracaoRennotiaPortalClientesService> _logger;
        private readonly RENNOTIAParametroModulo ModuloParametros = new RENNOTIAParametroModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public IntegracaoRennotiaPortalClientesService(ILogger<IntegracaoRennotiaPortalClientesService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yielding first lets ExecuteAsync return to the host at once, so the synchronous work
            // below does not block startup of the other hosted services.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de integração Rennotia Portal de Clientes.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de integração Portal de Clientes.");
            });

            // The token is only checked between runs, so a stop request waits out the current send
            // and the following delay.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Portal de Clientes.");
                await DoIntegracaoRennotiaPortalClientes();
            }
        }

        /// <summary>
        /// Faz a integração com a RENNOTIA Portal de Clientes
        /// </summary>
        private async Task DoIntegracaoRennotiaPortalClientes()
        {
            try
            {
                RennotiaIntegracaoPortalClientesController controller = null;
                // The parameter list is read again on every run, so companies added or removed
                // take effect without a restart.
                var parametros = ModuloParametros.ObterListaRennotiaParametroUtilizaPortalClientes();
                if(parametros != null && parametros.Count > 0)
                {
                    controller = new RennotiaIntegracaoPortalClientesController();
                }else
                {
                    // An empty or null list is recorded in the monitoring log as an error run
                    // rather than skipped quietly.
                    throw new BeltaroException("Parâmetros não configurados para Integração Portal Clientes RENNOTIA");
                }

                foreach (var paramEmpresa in parametros)
                {
                    // Any exception from one company ends the whole run, and the companies after
                    // it wait for the next cycle.
                    controller.EnviaOS(paramEmpresa.Empresa, paramEmpresa.Revenda);
                }

                _logger.LogDebug("Integração Rennotia Portal de Clientes realizada");
                MonitoramentoModulo.GravaLog("IntegracaoRennotiaPortalClientesService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao integrar com Rennotia Portal de Clientes: " + ex.Message);
                MonitoramentoModulo.GravaLog("IntegracaoRennotiaPortalClientesService", "E", ex.Message);
            }
            // The delay runs after both success and failure, so an error never causes a tight
            // retry loop; a failure reading the interval is logged and the wait is the 5-minute
            // default.
            try
            {
                await Task.Delay(TimeSpan.FromMinutes(ModuloParametros.RetornaIntervaloEnvioPortalClientes()));
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao obter intervalo da integração Rennotia Portal de Clientes: " + ex.Message);
                await Task.Delay(TimeSpan.FromMinutes(5));
            }
        }
    }
}
