/*
 * Background service that, every three minutes, asks SubirAprovacoesModulo to process pending
 * approval requests and logs each pass at debug level. A failure is logged and the loop goes on
 * with the next pass.
 */
using MelveLin.Modulos.Geral.Cadastro;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class SubirAprovacaoService : BackgroundService
    {
        private readonly ILogger<SubirAprovacaoService> _logger;

        private SubirAprovacoesModulo subirAprovacoesModulo = new SubirAprovacoesModulo();

        public SubirAprovacaoService(ILogger<SubirAprovacaoService> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields first so the host's start call returns before the loop begins.
            await Task.Yield();

            _logger.LogDebug("Inicializando verificações de aprovações pendentes.");

            stoppingToken.Register(() =>
                        _logger.LogDebug($"Finalizando verificações de aprovações pendentes."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando verificações de aprovações pendentes.");

                // Each pass includes its own three-minute wait, so passes never overlap.
                await EfetuaVerificacaoSolicitacoes();
            }
        }

        private async Task EfetuaVerificacaoSolicitacoes()
        {
            try
            {
                subirAprovacoesModulo.VerificaSolicitacoesPendentes();

                _logger.LogDebug("Verificação de solicitações de aprovações pendentes efetuada");

            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao verificar solicitações de aprovações pendentes: " + ex.Message);
            }

            // The wait sits outside the try, so it also follows a failed pass. It isn't tied to
            // stoppingToken, so a stop request is noticed only once the wait ends.
            await Task.Delay(TimeSpan.FromMinutes(3));
        }
    }
}
