/*
 * Every five minutes, fetches PRIRALOR leads for a time window and then sends lead report data.
 * Windows follow one another through the stored end of the last successful fetch. The first cycle
 * waits for the access token, and each cycle records "S" or "E" under
 * "IntegracaoPriralorLeadsService".
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    public class IntegracaoLeadsService : BackgroundService
    {
        private readonly ILogger<IntegracaoLeadsService> _logger;
        private readonly LeadsModulo _modulo = new LeadsModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        /// <summary>
        /// End of the last window whose fetch succeeded. It stays null until the first success and
        /// is kept only in memory, so after a restart the window goes back to five minutes.
        /// </summary>
        private DateTime? _fimUltimaJanela;

        public IntegracaoLeadsService(ILogger<IntegracaoLeadsService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de obter e enviar Leads da PRIRALOR.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de obter e enviar Leads da PRIRALOR."); });
            await DTO.Models.Fabrica.PRIRALOR.Authentication.AccessTokenModel.WaitForToken();

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de obter e enviar Leads da PRIRALOR.");

                await DoIntegracaoLeadPRIRALOR();
            }
        }

        private async Task DoIntegracaoLeadPRIRALOR()
        {
            try
            {
                // Each window starts where the last fetched window ended, so consecutive windows
                // leave no gap whatever the run time.
                DateTime agora = DateTime.Now;
                string endDateTime = agora.ToString("dd-MM-yyyy HH:mm:ss");
                // Both ends use local time in the format the request model carries; on the first
                // run, with end 10:05:00 the start is 10:00:00.
                string startDateTime = (_fimUltimaJanela ?? agora.AddMinutes(-5)).ToString("dd-MM-yyyy HH:mm:ss");

                var timeInterval = new DTO.Models.Fabrica.PRIRALOR.Leads.TimeIntervalModel() { StartTime = startDateTime, EndTime = endDateTime };

                await _modulo.GetLeadsInformationFromPRIRALOR(timeInterval);
                // Moved forward only after the fetch returns. If the fetch throws, the next window
                // starts from the old end and covers the failed span again, so it comes out wider
                // than five minutes. If only the send below fails, the window has already moved
                // on.
                _fimUltimaJanela = agora;
                // Runs after the fetch in the same cycle. If the fetch throws, no report is sent
                // in that cycle.
                await _modulo.SendLeadReportData();

                _logger.LogDebug("Atualização Leads PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorLeadsService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao obter Lead PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorLeadsService", "E", ex.Message);
            }

            // The next window is five minutes plus the time this cycle took, because the window
            // ends at `agora` of each run.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
