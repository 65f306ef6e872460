/*
 * Transmits MBCV surveys to RENNOTIA in a host-managed loop. Each pass reads all parameter rows,
 * transmits for those flagged active, and writes one S monitoring entry per row sent. It then
 * waits a number of minutes taken from the active rows, with 2 as the default.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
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
    /// Background worker that sends MBCV surveys to RENNOTIA for every active parameter row, then waits
    /// for the API interval.
    /// </summary>
    public class RennotiaEnviaMbcvServices : BackgroundService
    {
        private readonly ILogger<RennotiaEnviaMbcvServices> _logger;
        private readonly GerMonitoramentoServicoModulo _monitoramentoModulo;
        private readonly RennotiaEnviaMbcvModulo rennoTiaEnviaMBCVServico;
        private const string rennotiaTitle = "RennotiaEnviaMbcvServices";

        public RennotiaEnviaMbcvServices(ILogger<RennotiaEnviaMbcvServices> demoservicelogger)
        {
            _logger = demoservicelogger;
            rennoTiaEnviaMBCVServico = new RennotiaEnviaMbcvModulo();
            _monitoramentoModulo = new GerMonitoramentoServicoModulo();
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço RennotiaEnviaMbcvServices.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço RennotiaEnviaMbcvServices.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço RennotiaEnviaMbcvServices.");
                await DoRennotiaEnviaMbcvServicos();
            }
        }

        private async Task DoRennotiaEnviaMbcvServicos()
        {
            // Stays 2 when the list is null, when it holds no active row, or when reading it
            // throws.
            var intervaloApi = 2;
            try
            {
                var parametrosMbcvRennotia = rennoTiaEnviaMBCVServico.ObterParametrosMbcvRennotia();

                if (parametrosMbcvRennotia != null)
                {
                    foreach (RennotiaParametrosMbcvModel param in parametrosMbcvRennotia)
                    {
                        if (param.EnvioMbcvAtivo == "S")
                        {
                            // Overwritten by each active row, so the last active row decides the
                            // wait. For example, active rows with 5 and then 0 give 0, which is
                            // then clamped to 2.
                            intervaloApi = param.IntervaloApi;

                            // Intervals below 1 fall back to 2 minutes before the transmission,
                            // so a zero or negative setting never produces a busy loop (or a
                            // negative delay) even when the transmission fails.
                            if (intervaloApi < 1)
                            {
                                intervaloApi = 2;
                            }

                            // If this throws, the remaining rows are skipped until the next pass.
                            // The wait then uses the failing row's interval, which was already set
                            // above.
                            rennoTiaEnviaMBCVServico.TrasmitirPesquisaMbcvRennotia(param); 

                            _logger.LogDebug("RennotiaEnviaMbcvServices - Transmissão MBCV realizada");
                            // Written once per row, so a pass with three active rows logs three S
                            // entries.
                            _monitoramentoModulo.GravaLog(rennotiaTitle, "S", string.Empty);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Passes the exception object itself, so it is attached to the log entry along
                // with the message.
                _logger.LogDebug(ex, "Erro na RennotiaEnviaMbcvServices: {Message}", ex.Message);
                _monitoramentoModulo.GravaLog(rennotiaTitle, "E", ex.Message);
            }

            // No token is given, so a stop request is noticed only after this wait ends.
            await Task.Delay(TimeSpan.FromMinutes(intervaloApi));
        }
    }
}
