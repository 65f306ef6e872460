/*
 * Runs a hosted loop that fetches contacts each minute through ResgateModulo.BuscaResgate. Each
 * round records "S", or "E" with the message, in the monitoring log under
 * "ResgateContatosService". Until PesquisaISCModulo.VerificaEmpresaSelrozo succeeds once, every
 * round calls it before the fetch; the CadastraPesquisaISC flag in this instance tracks that.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System;
using MelveLin.Geral.Modulos;

namespace MelveLin.Services
{
    public class ResgateContatosService : BackgroundService
    {
        private readonly ILogger<ResgateContatosService> _logger;
        
        /// <summary>
        /// Cleared only after VerificaEmpresaSelrozo succeeds. If it fails, the next cycle tries
        /// again and the fetch is skipped, because both are in the same try.
        /// </summary>
        private Boolean CadastraPesquisaISC = true;        

        /// <summary>
        /// All three modules live as long as the service. The flag exists only in memory, so after
        /// a restart VerificaEmpresaSelrozo runs again.
        /// </summary>
        private ResgateModulo resgateModulo = new ResgateModulo();
        private PesquisaISCModulo pesquisaISCModulo = new PesquisaISCModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public ResgateContatosService(ILogger<ResgateContatosService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(System.Threading.CancellationToken stoppingToken)
        {
            // Yielding lets the host finish starting before the first round runs.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de Resgate.");

            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de Resgate.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Resgate.");
                await EfetuaResgateSelrozo();
            }
        }

        private async Task EfetuaResgateSelrozo()
        {           
            // Faz operação normalmente

            try
            {
                if (CadastraPesquisaISC)
                {
                    _logger.LogDebug("Efetuando cadastro da Pesquisa ISC");
                    pesquisaISCModulo.VerificaEmpresaSelrozo();
                    _logger.LogDebug("Cadastro da Pesquisa ISC efetuado.");
                    CadastraPesquisaISC = false;
                }

                // This fetch runs whether or not the registration ran in this round, as long as
                // the registration did not throw.
                resgateModulo.BuscaResgate();
                _logger.LogDebug("Resgate efetuado.");
                MonitoramentoModulo.GravaLog("ResgateContatosService", "S", string.Empty);
            }
            catch (Exception err)
            {
                _logger.LogDebug("Erro ao efetuar resgate: " + err.Message);
                // Both calls share this handler, so an "E" record does not say whether the
                // registration or the fetch failed.
                MonitoramentoModulo.GravaLog("ResgateContatosService", "E", err.Message);
            }

            // The 1-minute wait follows success and failure alike.
            await Task.Delay(TimeSpan.FromMinutes(1));
        }
    }
}
