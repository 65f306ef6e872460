/*
 * Registers client connections for pushes from the server. Each public hub method passes into
 * Conectar with a fixed function name. Conectar skips a blank user, adds the connection to a
 * SignalR group named by the trimmed user text, and records the connection id, function name,
 * numeric user, system and payload in ControlSignalR. OnDisconnectedAsync removes the connection
 * from ControlSignalR by its id.
 */
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using Microsoft.AspNetCore.SignalR;
using System;
using System.Threading.Tasks;

namespace MelveLin.ServicesSignalR
{
    /// <summary>
    /// Hub mapped at /brokerhub. Each Conectar* call puts the connection in its user's group and
    /// registers it in ControlSignalR under the function name that the SignalR services and
    /// ControlSignalR.EnviaSinal look for.
    /// </summary>
    public class BrokerHubSignalR : Hub, IBrokerHubSignalR
    {
        /// <summary>
        /// A null model yields a null user, so Conectar returns without registering anything.
        /// </summary>
        public Task ConectarCorreio(SignalRModel signalR) => Conectar("ConectarCorreio", signalR?.usuario, signalR?.sistema, signalR);

        /// <summary>
        /// The function name registered here is "ConectarSolicitacao", not the method name. Lookups
        /// in ControlSignalR must use that exact string.
        /// </summary>
        public Task ConectarSolicitacaoAprovacao(string usuario) => Conectar("ConectarSolicitacao", usuario, null, null);

        public Task ConectarAtualizaCondicaoPagamentoAtendimentoBalcao(string usuario) => Conectar("ConectarAtualizaCondicaoPagamentoAtendimentoBalcao", usuario, null, null);

        public Task ConectarAtualizaStatusMeiosDePagamentos(string usuario) => Conectar("ConectarAtualizaStatusMeiosDePagamentos", usuario, null, null);

        public Task ConectarAtualizaAdiantamentosConnect(string usuario) => Conectar("ConectarAtualizaAdiantamentosConnect", usuario, null, null);

        public Task ConectarNotificaMais(SignalRModel signalR) => Conectar("ConectarNotificaMais", signalR?.usuario, signalR?.sistema, signalR);

        public Task ConectarAprovacoes(SignalRModel signalR) => Conectar("ConectarAprovacoes", signalR?.usuario, signalR?.sistema, signalR);

        public override Task OnDisconnectedAsync(Exception exception)
        {
            // Removal goes by connection id, so every entry this connection registered is looked
            // up by the same key.
            ControlSignalR.RemoveConexao(Context.ConnectionId);
            return base.OnDisconnectedAsync(exception);
        }

        private async Task Conectar(string nomeFuncao, string usuario, string sistema, object objeto)
        {
            if (string.IsNullOrWhiteSpace(usuario))
                return;

            var grupo = usuario.Trim();
            // A user that is not a number still gets a group, but Usuario stays 0. For example,
            // "abc" is grouped under "abc" with code 0.
            int.TryParse(grupo, out int codigoUsuario);

            // The connection joins its group before it is recorded in ControlSignalR.
            await Groups.AddToGroupAsync(Context.ConnectionId, grupo);

            ControlSignalR.Adiciona(new ControlSignalR.InfoFunction
            {
                ConnectionId = Context.ConnectionId,
                NomeFuncao = nomeFuncao,
                Usuario = codigoUsuario,
                Sistema = sistema,
                GroupName = grupo,
                Object = objeto
            });
        }
    }
}
