/*
 * Every three seconds, asks the approval module for answers to remote permission requests queued
 * on "ConectarSolicitacao" connections and shows each answer as a dialog in the requester's
 * SignalR group. Each entry's Object holds a list of pending PermissaoAprovadaModel items. An item
 * is queried on every pass until the module returns messages for it. It is then removed from all
 * of that user's request lists so it is not queried again, while items that get no message stay
 * queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra;
using MelveLin.Utils;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.ServicesSignalR
{
    public class PermissaoRemotaSignalRService : BackgroundService
    {
        private readonly ILogger<PermissaoRemotaSignalRService> _logger;
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();


        public IServiceProvider services { get; set; }
        public PermissaoRemotaSignalRService(ILogger<PermissaoRemotaSignalRService> demoservicelogger, IServiceProvider services)
        {
            this.services = services;
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de permissão aprovação remota.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de permissão aprovação remota.");
            });
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de permissão aprovação remota.");
                await PermissaoAprovacaoRemota();
            }
        }
        private async Task PermissaoAprovacaoRemota()
        {
            try
            {
                PermissaoAprovacao();
                _logger.LogDebug("Envio de permissão aprovação remota realizado");
                MonitoramentoModulo.GravaLog("CorreioSignalR", "S", string.Empty);
            }
            catch (Exception e)
            {
                _logger.LogDebug("Erro ao permissão aprovação remota: " + e.Message);
                MonitoramentoModulo.GravaLog("CorreioSignalR", "E", e.Message);
            }
            await Task.Delay(TimeSpan.FromSeconds(3));

        }
        private void PermissaoAprovacao()
        {
            using var scope = services.CreateScope();
            var hubContext = scope.ServiceProvider.GetRequiredService<IHubContext<BrokerHubSignalR>>();
            // One button list is built per pass and shared by every dialog sent in it; it holds a
            // single "OK" button.
            var lstButtonConfirmation = new List<BeltaroButtonConfirmationModel> { new BeltaroButtonConfirmationModel { IdentificadorIcone = 'U', PosicaoDoIcone = 'L', TextoDoBotao = "OK" } };
            // ToList takes a snapshot of the matching entries, so the outer loop does not run over
            // the live connection list.
            foreach (var group in ControlSignalR.UserInfoFunction.Where(x => x.NomeFuncao == "ConectarSolicitacao").ToList())
            {
                List<PermissaoAprovadaModel> lstPermissaoAprovada = new();
                // An entry with no Object keeps the empty list and is skipped.
                if (group.Object != null)
                {
                    lstPermissaoAprovada = group.Object as List<PermissaoAprovadaModel>;
                }
                // The copy is needed because RemoveAll below can prune this same list while the
                // loop runs; iterating the list itself would throw once an item is removed.
                foreach (var info in lstPermissaoAprovada.ToList())
                {
                    var autorizacaoRecebida = new GerAprovacaoModulo().ReceberAutorizacaoSolicitada(info.Empresa, info.Revenda, info.Contato, info.Funcao, info.Usuario, true, false, true, info.Aprovacao);
                    if (autorizacaoRecebida.Mensagem.Any())
                    {
                        foreach (var enviaMensagem in autorizacaoRecebida.Mensagem)
                        {
                            var objReceberAutorizacaoSolicitada = new BeltaroDialogConfirmationModel
                            {
                                IdentificadorIcone = '!',
                                TextoDeConfirmacao = enviaMensagem,
                                ListaDeBotoes = lstButtonConfirmation
                            };
                            // Each message becomes its own dialog with a '!' icon, sent to the
                            // group without waiting for delivery.
                            hubContext.Clients.Group(group.GroupName).SendAsync("UsuarioPossuiFuncao", objReceberAutorizacaoSolicitada);
                        }
                        // Removal covers every "ConectarSolicitacao" entry of the same user, not
                        // only this one, so a later entry for that user is already pruned when the
                        // outer loop reaches it.
                        ControlSignalR.UserInfoFunction.ForEach(x =>
                        {
                            if (x.NomeFuncao == "ConectarSolicitacao" && x.Usuario == group.Usuario)
                            {
                                (x.Object as List<PermissaoAprovadaModel>)?.RemoveAll(y => y.Aprovacao == info.Aprovacao);
                            }
                        });
                    }
                }
            }

        }

    }
}
