using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.PRIRALOR
{
    /// <summary>
    /// Every five minutes fetches leads from the last five minutes and then sends lead report data.
    /// </summary>
    public class IntegracaoLeadsService : BackgroundService
    {
        private readonly ILogger<IntegracaoLeadsService> _logger;
        private readonly LeadsModulo _modulo = new LeadsModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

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
                // The window is five minutes, the same as the delay, but the run time is added on
                // top, so leads at the edges of consecutive windows can fall in a gap.
                string endDateTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
                // Both ends use local time in the format the request model carries; with end
                // 10:05:00 the start is 10:00:00.
                string startDateTime = DateTime.Now.AddMinutes(-5).ToString("dd-MM-yyyy HH:mm:ss");

                var timeInterval = new DTO.Models.Fabrica.PRIRALOR.Leads.TimeIntervalModel() { StartTime = startDateTime, EndTime = endDateTime };

                await _modulo.GetLeadsInformationFromPRIRALOR(timeInterval);
                // Reports are sent after fetching, so a fetch failure also skips sending for that
                // cycle.
                await _modulo.SendLeadReportData();

                _logger.LogDebug("Atualização Leads PRIRALOR realizada");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorLeadsService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao obter Lead PRIRALOR");
                MonitoramentoModulo.GravaLog("IntegracaoPriralorLeadsService", "E", ex.Message);
            }

            // The delay does not observe the stopping token.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }
    }
}
