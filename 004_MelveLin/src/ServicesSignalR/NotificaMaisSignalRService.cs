/*
 * Every three seconds, checks each "ConectarNotificaMais" connection and signals
 * "NovaMensagemNotificaMais" when the user has pending notifications whose count differs from the
 * stored top-bar total. Unlike the approval and mail services, it keeps no sinalZero state and
 * never signals a zero count. Errors in a pass are logged and recorded as "E" in the monitoring
 * log, and the loop continues after the delay.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.ServicesSignalR
{
    public class NotificaMaisSignalRService : BackgroundService
    {
        private readonly ILogger<NotificaMaisSignalRService> _logger;
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IServiceProvider services { get; set; }
        public NotificaMaisSignalRService(ILogger<NotificaMaisSignalRService> demoservicelogger, IServiceProvider services)
        {
            this.services = services;
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de Notifica+ SignalR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de Notifica+ SignalR."); });
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Notifica+ SignalR.");
                await NotificaMaisSignalR();
            }
        }
        private async Task NotificaMaisSignalR()
        {
            try
            {
                NovaMensagens();
                _logger.LogDebug("Envio do Notifica+ SignalR realizado");
                MonitoramentoModulo.GravaLog("NotificaMaisSignalR", "S", string.Empty);
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao efetuar Notifica+ SignalR: " + e.Message);
                MonitoramentoModulo.GravaLog("NotificaMaisSignalR", "E", e.Message);
            }
            // The delay is outside the try, so a failed pass still waits three seconds before the
            // next attempt.
            await Task.Delay(TimeSpan.FromSeconds(3));
        }
        /// <summary>
        /// The system name is passed separately from the model, and the caller passes the model's
        /// own sistema.
        /// </summary>
        private int ObterInfoDefault(string sistema, SignalRModel signalR)
        {
            var totalNotifica = 0;
            NovasNotificacoesModel infoDefault;
            var GerDefaultModulo = new GerDefault();
            // Only "autoshop" and "melvelinprincipal" system names read a stored total; any other
            // system gets 0, so every positive pending count there counts as a mismatch.
            if (sistema.ToLower().Contains("autoshop"))
            {
                // AUTOSHOP is tested before the principal key, and the value read is
                // TotalNotifica; a missing record leaves the total at 0.
                if ((infoDefault = GerDefaultModulo.ObterDefault<NovasNotificacoesModel>(signalR.empresa, signalR.revenda, "VALOR-TOTAL-NOTIFICACOES-TOPBAR-AUTOSHOP", signalR.usuario.ToInt(), 0)) != null && infoDefault != null)
                {
                    totalNotifica = infoDefault.TotalNotifica;
                }
            }
            else if (sistema.ToLower().Contains("melvelinprincipal"))
            {
                if ((infoDefault = GerDefaultModulo.ObterDefault<NovasNotificacoesModel>(signalR.empresa, signalR.revenda, "VALOR-TOTAL-NOTIFICACOES-TOPBAR-PRINCIPAL", signalR.usuario.ToInt(), 0)) != null && infoDefault != null)
                {
                    totalNotifica = infoDefault.TotalNotifica;
                }
            }
            return totalNotifica;
        }
        private void NovaMensagens()
        {
            foreach (var usuario in ControlSignalR.UserInfoFunction.Where(x => x.NomeFuncao == "ConectarNotificaMais"))
            {
                SignalRModel info = usuario.Object as SignalRModel;
                // The pending count uses the connection entry's Usuario and Sistema, but the
                // stored total uses the sistema and usuario inside the SignalRModel, so the two
                // sides can come from different values.
                var notificacoesPendentes = new GerNotificaMaisUsuarioModulo().NotificacoesPendentes(usuario.Usuario, usuario.Sistema);
                var notificacaoGerDefautl = ObterInfoDefault(info.sistema, info);
                // Trace: pending 5 with stored 4 signals; pending 4 with stored 4 does not;
                // pending 0 with stored 3 does not, so a drop to zero sends nothing.
                if (notificacoesPendentes > 0 && notificacaoGerDefautl != notificacoesPendentes)
                {
                    // EnviaSinal is addressed by function name and event name only; no user is
                    // among its arguments.
                    ControlSignalR.EnviaSinal("ConectarNotificaMais", "NovaMensagemNotificaMais", true);
                }
            }
        }
    }
}
