/*
 * Every three seconds, compares each "ConectarCorreio" connection's unread-mail count with the
 * total stored for the user's system and pushes "NovaMensagemCorreio" to the SignalR group named
 * after the user. ObterInfoDefault picks the stored-settings key from the system name and reads
 * TotalCorreio. NovaMensagemCorreio gets the hub context from a new DI scope on each pass. It
 * applies the same rule as the approvals service, signalling on a mismatch and once on a both-zero
 * state, with sinalZero shared by all users. Errors are logged and recorded as "E" without
 * stopping the loop.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.ServicesSignalR
{
    public class CorreioSignalRService : BackgroundService
    {
        private readonly ILogger<CorreioSignalRService> _logger;
        private readonly UsuariosModulo usuariosModulo = new UsuariosModulo();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        /// <summary>
        /// Not tracked per user: any user's mismatch re-arms it, and the first both-zero user in a
        /// pass clears it.
        /// </summary>
        private bool sinalZero = true;
        public IServiceProvider services { get; set; }
        public CorreioSignalRService(ILogger<CorreioSignalRService> demoservicelogger, IServiceProvider services)
        {
            this.services = services;
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de correio SignalR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de correio SignalR."); });
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de correio SignalR.");
                await CorreioSignalR();
            }
        }
        private async Task CorreioSignalR()
        {
            try
            {
                NovaMensagemCorreio();
                _logger.LogDebug("Envio de correio SignalR realizado");
                MonitoramentoModulo.GravaLog("CorreioSignalR", "S", string.Empty);
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao efetuar correio SignalR: " + e.Message);
                MonitoramentoModulo.GravaLog("CorreioSignalR", "E", e.Message);
            }
            await Task.Delay(TimeSpan.FromSeconds(3));
        }
        private int ObterInfoDefault(SignalRModel signalR)
        {
            var totalNotifica = 0;
            NovasNotificacoesModel infoDefault;
            var GerDefaultModulo = new GerDefault();
            IList<string> infoDefaultNomeTable = new List<string>();
            // Matching ignores case and follows this order: a name containing both "autoshop" and
            // "melvelingestaoshowroom" uses the AUTOSHOP key, and any other name falls back to
            // PRINCIPAL.
            if (signalR.sistema.ToLower().Contains("autoshop"))
            {
                infoDefaultNomeTable.Add("VALOR-TOTAL-NOTIFICACOES-TOPBAR-AUTOSHOP");
            }
            else if (signalR.sistema.ToLower().Contains("melvelingestaoshowroom"))
            {
                infoDefaultNomeTable.Add("VALOR-TOTAL-NOTIFICACOES-TOPBAR-VENDAS");
            }
            else
            {
                infoDefaultNomeTable.Add("VALOR-TOTAL-NOTIFICACOES-TOPBAR-PRINCIPAL");
            }
            foreach (var item in infoDefaultNomeTable)
            {
                // With no stored record the total is 0, so any unread mail then counts as a
                // mismatch.
                if ((infoDefault = GerDefaultModulo.ObterDefault<NovasNotificacoesModel>(signalR.empresa, signalR.revenda, item, signalR.usuario.ToInt(), 0)) != null && infoDefault != null)
                {
                    totalNotifica = infoDefault.TotalCorreio;
                }
            }
            return totalNotifica;
        }
        private void NovaMensagemCorreio()
        {
            // The scope is disposed when the method returns, so the hub context is used only
            // within this pass.
            using var scope = services.CreateScope();
            var hubContext = scope.ServiceProvider.GetRequiredService<IHubContext<BrokerHubSignalR>>();
            foreach (var usuario in ControlSignalR.UserInfoFunction.Where(x => x.NomeFuncao == "ConectarCorreio"))
            {
                SignalRModel info = usuario.Object as SignalRModel;
                // The count is compared as a number with the stored total: 5 unread against a
                // stored 5 sends nothing, and against a stored 4 sends a signal.
                var emailsNaoLidos = usuariosModulo.ExisteNovasMensagens(usuario.Usuario);
                var notificacaoGerDefautl = ObterInfoDefault(info);
                if (notificacaoGerDefautl != emailsNaoLidos)
                {
                    // SendAsync is not awaited, so the loop moves to the next connection without
                    // waiting for delivery.
                    hubContext.Clients.Group(usuario.Usuario.ToString()).SendAsync("NovaMensagemCorreio", true);
                    sinalZero = true;
                }
                // A both-zero state signals only while sinalZero is armed, so an empty mailbox is
                // pushed once and not every three seconds.
                if (notificacaoGerDefautl == 0 && emailsNaoLidos == 0 && sinalZero)
                {
                    hubContext.Clients.Group(usuario.Usuario.ToString()).SendAsync("NovaMensagemCorreio", true);
                    sinalZero = false;
                }
            }
        }
    }
}
