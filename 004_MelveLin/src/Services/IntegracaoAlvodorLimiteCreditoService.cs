/*
 * Runs a hosted loop that, on each pass, reads the parameter list and sends credit limits for each
 * row's Empresa and Revenda through one shared controller. It then records the pass in the service
 * monitor as "S", or as "E" with the exception message. ExecuteAsync repeats the pass until the
 * stopping token is cancelled. Each pass ends with a ten-minute wait that does not take the token,
 * so a stop request is noticed only after that wait ends.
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
    public class IntegracaoAlvodorLimiteCreditoService : BackgroundService
    {
        private readonly ILogger<IntegracaoAlvodorLimiteCreditoService> _logger;
        private readonly JunParametroModulo ModuloParametros = new JunParametroModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoAlvodorLimiteCreditoService(ILogger<IntegracaoAlvodorLimiteCreditoService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yielding first lets ExecuteAsync hand control back to the host at once, so the
            // synchronous parameter read below does not hold up host startup.
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de integração Alvodor Limite Crédito.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração Alvodor Limite Crédito."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Alvodor Limite Crédito.");
                await DoIntegracaoAlvodorLimiteCredito();
            }
        }
        private async Task DoIntegracaoAlvodorLimiteCredito()
        {
            try
            {
                JunIntegracaoLimiteCreditoController junIntegracaoLimiteCreditoController = null;
                var listaParametros = ModuloParametros.ObterListaCompletaJunParametro();
                // With no rows nothing is sent and nothing is recorded, unlike
                // IntegracaoAlvodorService, which records a failure in that case.
                if (listaParametros != null && listaParametros.Count > 0)
                {
                    junIntegracaoLimiteCreditoController = new JunIntegracaoLimiteCreditoController();
                    int numeroParametro = 1;
                    foreach (JunParametroModel parametro in listaParametros)
                    {
                        // The third argument is true only for the last row: with three rows it is
                        // false, false, true. An exception on any row skips the remaining rows and
                        // the success record.
                        junIntegracaoLimiteCreditoController.EnviaLimiteCredito(parametro.Empresa, parametro.Revenda, (numeroParametro == listaParametros.Count));
                        numeroParametro++;
                    }
                    _logger.LogDebug("Integração Alvodor Limite Crédito realizada");
                    MonitoramentoModulo.GravaLog("IntegracaoAlvodorLimiteCreditoService", "S",string.Empty);
                } 
            }
            catch (Exception e)
            {
                // Failures are written only to the monitor; nothing reaches _logger on this path.
                MonitoramentoModulo.GravaLog("IntegracaoAlvodorLimiteCreditoService", "E", e.Message);
            }
            await Task.Delay(TimeSpan.FromMinutes(10));
        }
    }
}
