/*
 * Checks once a minute that the active eCommerce connectors answer, by sending an HTTP GET to each
 * configured URL and recording the outcome in the service monitor under the IntegracaoECommerce
 * name. A pass with no URLs sends nothing and writes no record. The loop in ExecuteAsync runs
 * until the host stops, and the one-minute wait is not tied to the stopping token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Net;

namespace MelveLin.Services
{
    public class IntegracaoECommerceService : BackgroundService
    {
        private readonly ILogger<IntegracaoECommerceService> _logger;
        private const string INTEGRACAOECOMMERCE = "IntegracaoECommerce";
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        private readonly PecIntegracoesModulo pedIntegracoes = new PecIntegracoesModulo();
        public IntegracaoECommerceService(ILogger<IntegracaoECommerceService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de integração com eCommerce.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de integração com eCommerce."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de integração com eCommerce.");
                await EfetuaIntegracaoECommerce();
            }
        }

        private async Task EfetuaIntegracaoECommerce()
        {
            // Starting from an empty list keeps the joins in the catch valid when the URL query
            // itself throws.
            var listaUrlConector = new List<string>();

            try
            {
                listaUrlConector = pedIntegracoes.OtberListaUrlIntegracaoEcommerceAtiva();
                if (listaUrlConector.Count > 0)
                {
                    bool erroUrlAtiva = false;

                    using (var httpClient = new HttpClient())
                    {
                        // Blank URLs are skipped, and a bad status does not stop the loop, so one
                        // failing connector does not hide the rest. A request that throws,
                        // however, ends the pass in the catch.
                        foreach(var url in listaUrlConector.Where(x=> !string.IsNullOrEmpty(x)))
                        {
                            // Only status 200 counts as success; a 201 or 204 also sets the error
                            // flag.
                            if ((await httpClient.GetAsync(url)).StatusCode != HttpStatusCode.OK)
                            {
                                erroUrlAtiva = true;
                            }
                        }
                    }

                    // The text lists every URL, blank ones included. A single blank entry joins to
                    // "" and gets the placeholder, while two blank entries join to " - " and do
                    // not.
                    string textoRetorno = string.Join(" - ", listaUrlConector) == "" ? " - URL Conector vazia!" : string.Join(" - ", listaUrlConector);

                    if (erroUrlAtiva)
                    {
                        MonitoramentoModulo.GravaLog(INTEGRACAOECOMMERCE, "E", "Erro ao ativar Conector: " + textoRetorno);
                    }
                    else
                    {
                        MonitoramentoModulo.GravaLog(INTEGRACAOECOMMERCE, "S", "Conector ativado: " + textoRetorno);
                    }                                                            
                }                
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao efetuar integração com eCommerce - URL: " + string.Join(" - ", listaUrlConector) + " - " + e.Message);
                MonitoramentoModulo.GravaLog(INTEGRACAOECOMMERCE, "E", "Erro ao ativar eCommerce - URL: " + string.Join(" - ", listaUrlConector) + " - " + e.Message);
            }
            await Task.Delay(TimeSpan.FromMinutes(1));
        }
    }
}
