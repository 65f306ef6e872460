/*
 * Every hour, reads the companies set up for Equals integration and, between 06:00 and 08:59 local
 * time, requests an FTP upload of a date range for the first company. Error checking runs on every
 * pass. Each pass writes "S" or "E" to the service monitor, and the loop ends only when the
 * stopping token is seen between passes.
 */
using MelveLin.DTO.Models.Financeiro;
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
    public class IntegracaoEqualsCoreUploadService : BackgroundService
    {
        private readonly ILogger<IntegracaoEqualsCoreUploadService> _logger;
        private readonly EqualsCoreModulo moduloEqualsCore = new EqualsCoreModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoEqualsCoreUploadService(ILogger<IntegracaoEqualsCoreUploadService> logger)
        {
            _logger = logger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de integração Equals Core Upload.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração Equals Core Upload."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Equals Core Upload.");
                await DoIntegracaoEqualsCoreUpload();
            }
        }
        private async Task DoIntegracaoEqualsCoreUpload()
        {
            try
            {
                var moduloRevenda = new GerRevendaModulo();

                var pegaDadosParaCliente = moduloRevenda.ObterListaEmpresaComIntegracaoEquals();

                // The first entry is indexed on every pass, before the hour check, so an empty
                // list makes every pass fail and be recorded as "E".
                var diasDados = moduloRevenda.ObterDiasRetroEquals(pegaDadosParaCliente[0].Empresa, pegaDadosParaCliente[0].Revenda);

                var dataAtual = DateTime.Now;

                // With hourly spacing, at most three passes land in the 6-through-8 window, so up
                // to three uploads can be requested in one morning.
                if (dataAtual.Hour >= 6 && dataAtual.Hour <= 8)
                {
                    // The range ends one day before now and starts diasDados days back. At 07:00
                    // with diasDados 3, it runs from three days ago at 07:00 to yesterday at
                    // 07:00; with 0 or a negative value, both ends are yesterday.
                    var enviaFtpDados = new EnviaFtpEqualsModel()
                    {
                        DtaInicial = diasDados > 0 ? System.DateTime.Now.AddDays(-diasDados) : System.DateTime.Now.AddDays(-1),
                        DtaFinal = System.DateTime.Now.AddDays(-1),
                        Empresa = pegaDadosParaCliente[0].Empresa,
                        Revenda = pegaDadosParaCliente[0].Revenda
                    };

                    moduloEqualsCore.RequisicaoFTPUpload(enviaFtpDados, true);
                }

                moduloEqualsCore.VerificaErro();

                _logger.LogDebug("Integração Equals Core Upload realizado");
                MonitoramentoModulo.GravaLog("IntegracaoEqualsCoreUploadService", "S",string.Empty);
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao integrar com Equals Core Upload: " + e.Message);
                MonitoramentoModulo.GravaLog("IntegracaoEqualsCoreUploadService", "E",e.Message); 
            }
            await Task.Delay(TimeSpan.FromHours(1));
        }
    }
}
