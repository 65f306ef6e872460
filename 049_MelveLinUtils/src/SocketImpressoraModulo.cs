using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace MelveLin.Utils
{
    /// <summary>
    /// Printing apps (romaneio printers) that keep a socket open with SocketImpressoraService. Each app
    /// registers itself with its company, branch and printer (ImpressoraHostModel, sent as JSON on
    /// connect); a print request is then written to that printer's socket as JSON.
    /// </summary>
    public static class SocketImpressoraModulo
    {
        private static readonly object bloqueio = new object();
        private static List<ImpressoraHostModel> impressoras = new List<ImpressoraHostModel>();

        /// <summary>
        /// Starts an empty list of connected printers (the service does it once, when the host starts).
        /// </summary>
        public static void InicializaLista()
        {
            lock (bloqueio)
            {
                impressoras = new List<ImpressoraHostModel>();
            }
        }

        /// <summary>
        /// Keeps the socket of a printing app that connected. A printer that registers again (a new
        /// connection of the same company, branch and printer) replaces its old socket. Returns the
        /// message to log.
        /// </summary>
        public static string RegistraImpressora(ImpressoraHostModel hostRemoto, Socket socket)
        {
            if (hostRemoto == null || socket == null)
                return string.Empty;

            hostRemoto.Host = socket;
            lock (bloqueio)
            {
                var anterior = impressoras.FirstOrDefault(x => MesmaImpressora(x, hostRemoto.Empresa, hostRemoto.Revenda, hostRemoto.Impressora));
                impressoras.RemoveAll(x => MesmaImpressora(x, hostRemoto.Empresa, hostRemoto.Revenda, hostRemoto.Impressora) || !Conectado(x));
                impressoras.Add(hostRemoto);

                return anterior == null
                    ? $"Impressora {hostRemoto.Impressora} da revenda {hostRemoto.Empresa}.{hostRemoto.Revenda} registrada ({socket.RemoteEndPoint})."
                    : $"Impressora {hostRemoto.Impressora} da revenda {hostRemoto.Empresa}.{hostRemoto.Revenda} registrada novamente ({socket.RemoteEndPoint}).";
            }
        }

        /// <summary>
        /// Sends the print request of a romaneio to the app of the printer. A printer that is not
        /// connected, or whose socket fails, gives a 412 error.
        /// </summary>
        public static string SolicitaImpressaoRomaneio(int empresa, int revenda, int impressora, long contato, long romaneio, int usuario, bool reimpressao)
        {
            ImpressoraHostModel host;
            lock (bloqueio)
            {
                host = impressoras.FirstOrDefault(x => MesmaImpressora(x, empresa, revenda, impressora) && Conectado(x));
            }

            if (host == null)
                throw new BeltaroException($"A impressora {impressora} da revenda {empresa}.{revenda} não está conectada.", 412);

            var solicitacao = JsonConvert.SerializeObject(new
            {
                Empresa = empresa,
                Revenda = revenda,
                Impressora = impressora,
                Contato = contato,
                Romaneio = romaneio,
                Usuario = usuario,
                Reimpressao = reimpressao
            });

            try
            {
                lock (host)
                {
                    host.Host.Send(Encoding.UTF8.GetBytes(solicitacao));
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
                lock (bloqueio)
                {
                    impressoras.Remove(host);
                }
                throw new BeltaroException($"Falha ao enviar o romaneio {romaneio} para a impressora {impressora}: {ex.Message}", 412);
            }

            return $"Romaneio {romaneio} enviado para a impressora {impressora}.";
        }

        /// <summary>
        /// Printers whose app is connected now.
        /// </summary>
        public static List<ImpressoraConectadaModel> ListaImpressorasConectadas()
        {
            lock (bloqueio)
            {
                impressoras.RemoveAll(x => !Conectado(x));
                return impressoras.Select(x => new ImpressoraConectadaModel
                {
                    Empresa = x.Empresa,
                    Revenda = x.Revenda,
                    IdImpressora = x.Impressora,
                    HostEndPoint = x.Host.RemoteEndPoint?.ToString()
                }).ToList();
            }
        }

        private static bool MesmaImpressora(ImpressoraHostModel host, int empresa, int revenda, int impressora)
            => host.Empresa == empresa && host.Revenda == revenda && host.Impressora == impressora;

        private static bool Conectado(ImpressoraHostModel host)
        {
            try
            {
                return host.Host != null && host.Host.Connected;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }
    }
}
