/*
 * Every three seconds, checks each connection registered for "ConectarAprovacoes" and signals it
 * when the user's pending-approval count differs from the total stored under the principal top-bar
 * key. NovaMensagens compares the count from the approval module with the value from
 * ObterInfoDefault. The sinalZero field, shared by all users of the instance, lets a both-zero
 * state be signalled once until the next mismatch. Each pass records "S" or "E" in the monitoring
 * log and does not let its errors end the loop.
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
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.ServicesSignalR
{
    public class AprovacoesSignalRService : BackgroundService
    {
        private readonly ILogger<AprovacoesSignalRService> _logger;
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        /// <summary>
        /// Not tracked per user: a mismatch for any user re-arms it, and the first both-zero user
        /// disarms it.
        /// </summary>
        private bool sinalZero = true;
        public IServiceProvider services { get; set; }
        public AprovacoesSignalRService(ILogger<AprovacoesSignalRService> demoservicelogger, IServiceProvider services)
        {
            this.services = services;
            _logger = demoservicelogger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de Aprovações SignalR.");
            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de Aprovações SignalR."); });
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Aprovações SignalR.");
                await AprovacoesSignalR();
            }
        }
        private async Task AprovacoesSignalR()
        {
            try
            {
                NovaMensagens();
                _logger.LogDebug("Envio do Aprovações SignalR realizado");
                MonitoramentoModulo.GravaLog("AprovacoesSignalR", "S", string.Empty);
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao efetuar Aprovações SignalR: " + e.Message);
                MonitoramentoModulo.GravaLog("AprovacoesSignalR", "E", e.Message);
            }
            // The delay is outside the try, so a failed pass still waits three seconds before the
            // loop retries.
            await Task.Delay(TimeSpan.FromSeconds(3));
        }
        private int ObterInfoDefault(SignalRModel signalR)
        {
            var totalNotifica = 0;
            NovasNotificacoesModel infoDefault;
            var GerDefaultModulo = new GerDefault();
            List<string> infoDefaultNomeTable = new()
            {
                "VALOR-TOTAL-NOTIFICACOES-TOPBAR-PRINCIPAL"
            };
            foreach (var item in infoDefaultNomeTable)
            {
                // A missing record leaves the total at 0; the list has one key, so the result is
                // that record's TotalAprovacao.
                if ((infoDefault = GerDefaultModulo.ObterDefault<NovasNotificacoesModel>(signalR.empresa, signalR.revenda, item, signalR.usuario.ToInt(), 0)) != null && infoDefault != null)
                {
                    totalNotifica =  infoDefault.TotalAprovacao;
                }
            }
            return totalNotifica;
        }
        private void NovaMensagens()
        {
            foreach (var usuario in ControlSignalR.UserInfoFunction.Where(x => x.NomeFuncao == "ConectarAprovacoes"))
            {
                SignalRModel info = usuario.Object as SignalRModel;
                var AprovacaoModulo = new GerAprovacaoModulo();
                var pendenteAprovacao = AprovacaoModulo.AprovacaoPendentes(info.usuario.ToInt());
                var notificacaoGerDefautl = ObterInfoDefault(info);
                // A mismatch and a both-zero state exclude each other, so at most one signal goes
                // out per user per pass.
                if (notificacaoGerDefautl != pendenteAprovacao)
                {
                    ControlSignalR.EnviaSinal("ConectarAprovacoes", "NovaMensagemAprovacao", true);
                    sinalZero = true;
                }
                // Trace: stored 2 and pending 3 sends a signal and re-arms sinalZero; a later pass
                // with both at 0 sends once and disarms it, and further both-zero passes send
                // nothing.
                if (notificacaoGerDefautl == 0 && pendenteAprovacao == 0 && sinalZero)
                {
                    ControlSignalR.EnviaSinal("ConectarAprovacoes", "NovaMensagemAprovacao", true);
                    sinalZero = false;
                }
            }
        }
    }
}
