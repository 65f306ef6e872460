/*
 * Sends Drabetix test-drive bookings on a one-minute cycle. Each pass loads the dealer parameters
 * and, for each dealer with UtilizaTestDrive "S" and an interval set, sends when the minutes since
 * UltEnvioTestDrive reach that interval or when it has never sent. Each send is recorded in
 * service monitoring with status S. Any exception ends the pass with an E record, and the
 * one-minute wait runs in every case.
 */
using MelveLin.Fabrica.Drabetix.Modulo;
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
    /// Hosted worker that sends Drabetix test-drive bookings for each dealer whose interval since the
    /// last send has elapsed, checking once a minute.
    /// </summary>
    public class NisIntegracaoAgendamentoTestDriveService : BackgroundService
    {
        private readonly ILogger<NisIntegracaoAgendamentoTestDriveService> _logger;
        private readonly GerMonitoramentoServicoModulo _monitoramentoModulo;
        /// <summary>
        /// Created once and reused on every pass; it both lists the parameters and performs the
        /// sends.
        /// </summary>
        private readonly NisAgendamentoTestDriveModulo _nisAgendamentoTestDriveModulo;

        public NisIntegracaoAgendamentoTestDriveService(ILogger<NisIntegracaoAgendamentoTestDriveService> logger)
        {
            _logger = logger;
            _monitoramentoModulo = new GerMonitoramentoServicoModulo();
            _nisAgendamentoTestDriveModulo = new NisAgendamentoTestDriveModulo();
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug(message: "Inicializando serviço de Integração de agendamento de testdrive");
            stoppingToken.Register(() =>
            {

                _logger.LogDebug(message: $"Finalizando serviço de Integração de agendamento de testdrive.");

                return;
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug(message: $"Efetuando serviço Integração de agendamento de testdrive.");
                await DoAgendamentoTestDrive();
            }
        }

        private async Task DoAgendamentoTestDrive()
        {
            await Task.Yield();
            // Both start as the pass time; dataUltTransmissao is overwritten for each dealer
            // below.
            DateTime dataUltTransmissao = DateTime.Now;
            DateTime dataAtual = DateTime.Now;

            try
            {
                var listaParam = _nisAgendamentoTestDriveModulo.ObterListaParametros();

                if (listaParam.Any())
                {
                    foreach (var param in listaParam)
                    {
                        // Dealers with test drive not enabled, or with any value other than "S",
                        // are skipped.
                        if (!string.IsNullOrEmpty(param.UtilizaTestDrive) && param.UtilizaTestDrive == "S")
                        {
                            if (param.IntervaloTestDrive != null && param.IntervaloTestDrive.HasValue)
                            {
                                // Dealers that have never sent (UltEnvioTestDrive null) send on
                                // this pass through the null test inside the inner condition.
                                {
                                    int conversao = param.IntervaloTestDrive.Value;
                                    dataUltTransmissao = param.UltEnvioTestDrive ?? dataAtual;

                                    // For example, with interval 30, a last send at 10:00 and now
                                    // 10:31, 31 ≥ 30, so it sends; at 10:20 it waits for a later
                                    // pass. Because passes are a minute apart, a send can come up
                                    // to about a minute after the interval ends.
                                    if ((dataAtual - dataUltTransmissao).TotalMinutes >= conversao || param.UltEnvioTestDrive == null)
                                    {
                                        // An exception here skips the remaining dealers for this
                                        // pass; they are checked again a minute later.
                                        _nisAgendamentoTestDriveModulo.EnviarAgendaTestDriveTd003(param);

                                        // The dealer-specific text goes in the first argument,
                                        // with status S and an empty detail.
                                        _monitoramentoModulo.GravaLog($"Agenda de test drive empresa {param.Empresa} - revenda {param.Revenda} transmitido com sucesso", "S", string.Empty);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, message: "Erro ao integrar o agendamento de Test Drive.");
                _monitoramentoModulo.GravaLog($"Erro ao integrar o agendamento de Test Drive", "E", ex.Message);

            }

            // Runs after both success and failure, and sets the pace of the outer loop.
            await Task.Delay(TimeSpan.FromMinutes(1));
        }
    }
}
