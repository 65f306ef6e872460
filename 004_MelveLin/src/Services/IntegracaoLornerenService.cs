/*
 * Runs the Lorneren Digital Appointment Center job in a loop, pausing between passes for an
 * interval that the module itself returns. One module instance serves every pass. Each pass writes
 * "S" or "E" to the service monitor, and failures are also sent to the SisLog exception log.
 */
using MelveLin.DTO.Models.SisLog;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class IntegracaoLornerenService : BackgroundService
    {
        private readonly ILogger<IntegracaoLornerenService> _logger;
        private DigitalAppointmentCenterModulo Modulo = new DigitalAppointmentCenterModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoLornerenService(ILogger<IntegracaoLornerenService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de Digital Appointment Center Lorneren.");
            stoppingToken.Register(() =>
                _logger.LogDebug("Finalizando serviço de Digital Appointment Center Lorneren."));

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Digital Appointment Center Lorneren.");
                await ServicoLorneren();
            }
        }
        private async Task ServicoLorneren()
        {
            // 2 is the fallback when the interval read throws; if ServicoAtivo throws instead, the
            // value already read is kept.
            int IntervaloSegundos = 2;
            try
            {
                IntervaloSegundos = Modulo.RetornaIntervalo();
                // Values below 1 are replaced, so a returned 0 or -3 becomes 2.
                if (IntervaloSegundos < 1) { IntervaloSegundos = 2; }
                Modulo.ServicoAtivo();

                _logger.LogDebug("Leitura de dados usando Digital Appointment Center Lorneren");
                MonitoramentoModulo.GravaLog("IntegracaoLornerenService", "S",string.Empty);               
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao ler dados usando Digital Appointment Center Lorneren: " + e.Message);
                MonitoramentoModulo.GravaLog("IntegracaoLornerenService", "E",e.Message); 
                // The discard starts the SisLog write without awaiting it, so the loop does not
                // wait on it and any failure of that task is not seen here.
                _ = SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel { Empresa = 1, Revenda = 1, Processo = EnumListaProcessos.ProcessosFabricaLorneren_IntegracaoLorneren, Operacao = 2, Descricao = "Serviço Integração Lorneren - ServicoAtivo." }, e);
            }
            // The value is passed to FromMinutes, so 5 waits five minutes. The wait ignores the
            // stopping token.
            await Task.Delay(TimeSpan.FromMinutes(IntervaloSegundos));
        }
    }
}
