/*
 * Transmits RENNOTIA service orders in repeated cycles of two stages: the regular parameter list
 * first, then the vans list, which also passes TipoIntegracao. In each stage, every active
 * parameter set (IntegracaoAtiva "S") is placed on the shared module and its orders are
 * transmitted for its company and dealer. Each stage then waits the IntervaloApi minutes of its
 * last active set, or one minute if none ran, so a full cycle lasts the sum of both waits. Errors
 * are logged and recorded as E under IntegracaoOsRennotia.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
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
    /// Hosted worker that, on each pass, transmits service orders for every active RENNOTIA parameter
    /// set and then for every active vans parameter set, each followed by its own wait.
    /// </summary>
    public class RENNOTIAOrdemDeServicoServices : BackgroundService
    {
        private readonly ILogger<LeadsSelrozoService> _logger;
        private readonly GerMonitoramentoServicoModulo _monitoramentoModulo;
        /// <summary>
        /// One module instance serves both stages; its parametrosRENNOTIA is reassigned before each
        /// transmission.
        /// </summary>
        private readonly RENNOTIAOrdemDeServicoModulo rennoTiaOrdemDeServico;
        private const string rennotiaTitle = "Integração das Ordens de serviços RENNOTIA";
        /// <summary>
        /// A structured-logging template: its two named placeholders are filled, in order, by the
        /// arguments after it, here rennotiaTitle and the exception message.
        /// </summary>
        private const string message = "Erro na {rennotiaTitle}. Erro: {msg}";

        public RENNOTIAOrdemDeServicoServices(ILogger<LeadsSelrozoService> demoservicelogger)
        {
            _logger = demoservicelogger;
            this.rennoTiaOrdemDeServico = new RENNOTIAOrdemDeServicoModulo();
            _monitoramentoModulo = new GerMonitoramentoServicoModulo();
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug(message: "Inicializando serviço Integração das Ordens de serviços RENNOTIA.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug(message: "Finalizando serviço Integração das Ordens de serviços RENNOTIA");

                return;
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug(message: "Efetuando serviço Integração das Ordens de serviços RENNOTIA.");
                // The regular stage and its wait finish before the vans stage starts.
                await DoRENNOTIAOrdemDeServicos();
                await DoRENNOTIAOrdemDeServicosVans();
            }
        }

        private async Task DoRENNOTIAOrdemDeServicos()
        {
            // Fallback wait in minutes, used when the list is null, no set is active, or an
            // exception comes before any active set.
            int _IntervaloApi = 1;
            try
            {
                var listaParametros = rennoTiaOrdemDeServico.ObterParametrosOsRENNOTIA();

                // A null list skips transmission but still waits.
                if (listaParametros != null)
                {
                    foreach (RennotiaParametrosOsModel paramOS in listaParametros)
                    {
                        if (paramOS.IntegracaoAtiva == "S")
                        {
                            // Assigned right before the call, so the module holds this set. It
                            // keeps the last active set afterward, which the vans stage also sees
                            // until it assigns its own.
                            rennoTiaOrdemDeServico.parametrosRENNOTIA = paramOS;
                            // Each active set overwrites this, so the last one decides the wait:
                            // sets with 5 then 10 give a 10-minute wait, and 10 then 5 give 5.
                            _IntervaloApi = paramOS.IntervaloApi;

                            // The try wraps the whole loop, so an exception here skips the
                            // remaining sets of this stage.
                            rennoTiaOrdemDeServico.TrasmitirOSMBB(new RennotiaFiltrosOsModel()
                            {
                                Empresa = paramOS.Empresa,
                                Revenda = paramOS.Revenda
                            });
                            _logger.LogDebug(message: $"Integração das Ordens de serviços RENNOTIA - Transmissão de ordem de serviço realizada");
                            _monitoramentoModulo.GravaLog($"Integração das Ordens de serviços RENNOTIA - Transmissão de ordem de serviço realizada", "S", string.Empty);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogDebug(message: $"Erro na Integração das Ordens de serviços RENNOTIA: {ex.Message}");
                _monitoramentoModulo.GravaLog("IntegracaoOsRennotia", "E", ex.Message);
            }
            // Uses whatever value _IntervaloApi held when the loop ended or failed.
            await Task.Delay(TimeSpan.FromMinutes(_IntervaloApi));
        }
        private async Task DoRENNOTIAOrdemDeServicosVans()
        {
            int _IntervaloApi = 1;
            try
            {
                // Read again on every cycle, so changes to the vans parameters apply from the next
                // cycle.
                var listaParametros = rennoTiaOrdemDeServico.ObterParametrosOsVansRENNOTIA();

                if (listaParametros != null)
                {
                    foreach (RennotiaParametrosOsModel paramOS in listaParametros)
                    {
                        if (paramOS.IntegracaoAtiva == "S")
                        {
                            rennoTiaOrdemDeServico.parametrosRENNOTIA = paramOS;
                            _IntervaloApi = paramOS.IntervaloApi;

                            // Same as the regular stage, plus TipoIntegracao taken from the
                            // parameter set.
                            rennoTiaOrdemDeServico.TrasmitirOSMBB(new RennotiaFiltrosOsModel()
                            {
                                Empresa = paramOS.Empresa,
                                Revenda = paramOS.Revenda,
                                TipoIntegracao = paramOS.TipoIntegracao
                            });
                            _logger.LogDebug(message: $"Integração das Ordens de serviços RENNOTIA - Transmissão de ordem de serviço Vans realizada");
                            _monitoramentoModulo.GravaLog($"Integração das Ordens de serviços RENNOTIA - Transmissão de ordem de serviço Vans realizada", "S", string.Empty);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Passes the exception object and the message template, unlike the regular stage,
                // which builds its text by interpolation.
                _logger.LogDebug(ex, message, rennotiaTitle, ex.Message);
                _monitoramentoModulo.GravaLog("IntegracaoOsRennotia", "E", ex.Message);
            }
            await Task.Delay(TimeSpan.FromMinutes(_IntervaloApi));
        }

    }
}
