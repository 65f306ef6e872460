/*
 * Drives the BELRORIX invoice XML import from a hosted loop and, when an import throws, records
 * what it can about the failing file. Each pass builds fresh import and log modules and an empty
 * request record, then hands the record to GetXML. On an exception, the catch reads back whichever
 * of Empresa, Revenda, Arquivo and DiretorioErro were set. Every pass ends with an "S" or "E"
 * record in the service monitor.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Faturamento.Belrorix;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.Faturamento.Modulo.Belrorix;
using MelveLin.ExceptionManager;

namespace MelveLin.Services
{
    /// <summary>
    /// Background worker that runs the BELRORIX invoice XML import once a minute.
    /// </summary>
    public class IntegracaoELService : BackgroundService
    {
        private readonly ILogger<IntegracaoELService> _logger;
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoELService(ILogger<IntegracaoELService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yield hands ExecuteAsync back to the host before any import work starts.
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de integração com a BELRORIX.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração com a BELRORIX."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de integração com a BELRORIX.");
                await EfetuaIntegracaoComEL();
            }
        }
        private async Task EfetuaIntegracaoComEL()
        {            
            // The import module is rebuilt on every pass, so nothing it holds carries over between
            // passes.
            var fatBelrorixNotaFiscalModulo = new FatBelrorixNotaFiscalModulo();

            // A new record on each pass means a failure never sees the file name from an earlier
            // pass.
            FatBelrorixNotaFiscalRequestDadosLog dadosRetorno = new FatBelrorixNotaFiscalRequestDadosLog();
            FatBelrorixLogModulo fatBelrorixLogModulo = new FatBelrorixLogModulo();

            try
            {
                fatBelrorixNotaFiscalModulo.GetXML(dadosRetorno);

                _logger.LogDebug("Integração com a BELRORIX efetuada.");
                MonitoramentoModulo.GravaLog("IntegracaoELService", "S",string.Empty); 
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao efetuar integração com a BELRORIX: " + e.Message);

                // The import error is recorded only when Empresa and Revenda were filled in before
                // the failure.
                if (dadosRetorno.Empresa.HasValue && dadosRetorno.Revenda.HasValue)
                    fatBelrorixLogModulo.SetRegistroDeErroDeImportacaoDoXML(dadosRetorno.Empresa.Value, dadosRetorno.Revenda.Value, "ERRO SERVIÇO/ESTRUTURA Arquivo " 
                                                                            + dadosRetorno.Arquivo + " , " + e.Message);                
                // The file, when one was being imported, is moved to the error directory so the
                // next run does not pick it up again.
                if (dadosRetorno.Arquivo != null)
                    fatBelrorixNotaFiscalModulo.MoverArquivo(dadosRetorno.Arquivo, dadosRetorno.DiretorioErro);
                // The monitor gets "E" even when neither the import error record nor the file move
                // above applied.
                MonitoramentoModulo.GravaLog("IntegracaoELService", "E",e.Message); 
            }
            // The wait does not observe the stopping token, so a stop takes effect only at the end
            // of it.
            await Task.Delay(TimeSpan.FromMinutes(1));
        }
    }
}
