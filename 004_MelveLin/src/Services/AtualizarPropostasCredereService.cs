/*
 * Repeats one step every minute until the host stops: AtualizaPropostas on a CrederePropostaModulo
 * created once with fixed arguments. Each pass records an "S" monitoring entry when the call
 * returns and an "E" entry with the exception message when it throws. ExecuteAsync drives the
 * loop, and DoAtualizaPropostas performs a single pass followed by its own delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MelveLin.Parcerias.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Services
{
    public class AtualizarPropostasCredereService : BackgroundService
    {

        private readonly ILogger<AtualizarPropostasCredereService> _logger;

        /// <summary>
        /// One instance is built with the service and reused on every pass, so any state it holds
        /// carries over between passes.
        /// </summary>
        private CrederePropostaModulo Modulo = new CrederePropostaModulo(1, 1, false);

        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public AtualizarPropostasCredereService(ILogger<AtualizarPropostasCredereService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yielding first returns control to the host so startup is not blocked by the loop.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de obter dados das propostas Credere.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de obter dados das propostas Credere."); });

            // Cancellation is only checked here, between passes; the one-minute delay does not
            // observe the token.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de obter dados das propostas Credere.");

                await DoAtualizaPropostas();
            }
        }

        private async Task DoAtualizaPropostas()
        {
            try
            {
                Modulo.AtualizaPropostas();
                _logger.LogDebug("Atualização das propostas Credere finalizada");
                // Reached only if AtualizaPropostas returned without throwing; any exception skips
                // this and goes to the "E" record.
                MonitoramentoModulo.GravaLog("AtualizarPropostasCredereService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao obter propostas Credere para atualização: " + ex.Message);
                MonitoramentoModulo.GravaLog("AtualizarPropostasCredereService", "E", ex.Message);
            }            
            // Placed after the try/catch so a failing pass waits one minute too, instead of
            // retrying in a tight loop.
            await Task.Delay(TimeSpan.FromMinutes(1));
        }

    }
}
