/*
 * Every thirty minutes, reads the companies set up for Equals integration and, during a morning
 * window, requests an FTP download for the first one only. Error checking runs on every pass,
 * inside or outside the window. The outcome is written to the service monitor as "S" or "E". The
 * loop stops only between passes, since the wait does not take the stopping token.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class IntegracaoEqualsCoreDownloadService : BackgroundService
    {
        private readonly ILogger<IntegracaoEqualsCoreDownloadService> _logger;
        private readonly EqualsCoreModulo moduloEqualsCore = new EqualsCoreModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoEqualsCoreDownloadService(ILogger<IntegracaoEqualsCoreDownloadService> logger)
        {
            _logger = logger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de integração Equals Core Download.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração Equals Core Download."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Equals Core Download.");
                await DoIntegracaoEqualsCoreDownload();
            }
        }

        private async Task DoIntegracaoEqualsCoreDownload()
        {
            try
            {
                var moduloRevenda = new GerRevendaModulo();

                // The list is read on every pass, even outside the window where it is not used.
                var pegaDadosParaCliente = moduloRevenda.ObterListaEmpresaComIntegracaoEquals();

                var dataAtual = DateTime.Now;

                // Hour runs from 8 through 12, so the window is 08:00 to 12:59 local time. With
                // thirty-minute spacing, at most ten passes fall inside it. With an empty list,
                // the [0] access throws and the pass is recorded as "E".
                if (dataAtual.Hour >= 8 && dataAtual.Hour <= 12)
                {                    
                    moduloEqualsCore.RequisicaoFTPDownload(pegaDadosParaCliente[0].Empresa, pegaDadosParaCliente[0].Revenda);                    
                }                               

                moduloEqualsCore.VerificaErro();

                _logger.LogDebug("Integração Equals Core Download realizado");
                MonitoramentoModulo.GravaLog("IntegracaoEqualsCoreDownloadService", "S",string.Empty);
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao integrar com Equals Core Download: " + e.Message);
                MonitoramentoModulo.GravaLog("IntegracaoEqualsCoreDownloadService", "E",e.Message); 
            }
            await Task.Delay(TimeSpan.FromMinutes(30));
        }
    }
}
