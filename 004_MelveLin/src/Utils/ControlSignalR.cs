using MelveLin.ServicesSignalR;
using Microsoft.AspNetCore.SignalR;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Utils
{
    /// <summary>
    /// Registry of the SignalR connections that joined a notification function through
    /// BrokerHubSignalR, and the hub context used to signal them from outside the hub.
    /// </summary>
    public static class ControlSignalR
    {
        private static readonly object trava = new object();

        public static IHubContext<BrokerHubSignalR> HubContext { get; set; }

        /// <summary>
        /// One entry per connection and function.
        /// </summary>
        public static List<InfoFunction> UserInfoFunction { get; } = new List<InfoFunction>();

        public class InfoFunction
        {
            public string ConnectionId { get; set; }
            public string NomeFuncao { get; set; }
            public int Usuario { get; set; }
            public string Sistema { get; set; }
            public string GroupName { get; set; }
            public object Object { get; set; }
        }

        public static void Adiciona(InfoFunction info)
        {
            lock (trava)
            {
                UserInfoFunction.RemoveAll(x => x.ConnectionId == info.ConnectionId && x.NomeFuncao == info.NomeFuncao);
                UserInfoFunction.Add(info);
            }
        }

        public static void RemoveConexao(string connectionId)
        {
            lock (trava)
            {
                UserInfoFunction.RemoveAll(x => x.ConnectionId == connectionId);
            }
        }

        /// <summary>
        /// Sends metodo(mensagem) to every connection registered for the function nomeFuncao.
        /// </summary>
        public static void EnviaSinal<T>(string nomeFuncao, string metodo, T mensagem)
        {
            if (HubContext == null)
                return;

            List<string> conexoes;
            lock (trava)
            {
                conexoes = UserInfoFunction.Where(x => x.NomeFuncao == nomeFuncao && !string.IsNullOrEmpty(x.ConnectionId))
                    .Select(x => x.ConnectionId).Distinct().ToList();
            }

            if (conexoes.Count > 0)
                HubContext.Clients.Clients(conexoes).SendAsync(metodo, mensagem);
        }
    }
}
