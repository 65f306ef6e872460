/*
 * Keeps one SignalR hub connection per open-banking account and turns each pushed message into a
 * stored event and a queued handler run. Only when InfoAplicacaoModulo reports a release build and
 * the client id differs from a fixed literal, the constructor loads account ids into Guids, builds
 * a connection per id into Sockets, then wires handlers and starts each connection in the
 * background. Sockets is shared with the reconnect loop, which retries only while its connection
 * is still a value there. Each message is logged, deserialized, stored through OpenBankingModulo,
 * mapped by OpenBankingUtils and handed to the queue.
 */
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.OpenBankingHandlers;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveLin.Modulos.Financeiro
{
    public sealed class OpenBankingProxyWebSocket : IOpenBankingProxyWS
    {
        /// <summary>
        /// Keyed by account id. A connection's presence here is what keeps its reconnect loop
        /// alive, so removing the entry ends its retries.
        /// </summary>
        private Dictionary<string, HubConnection> Sockets;
        /// <summary>
        /// Account ids loaded once by BuscaContas and used only to build the initial connections;
        /// AddSocket does not append to it.
        /// </summary>
        private List<string> Guids;
        /// <summary>
        /// Default-constructed and never replaced, so it cannot signal cancellation.
        /// </summary>
        private System.Threading.CancellationToken token;
        private readonly CustomQueue _fila;
        private OpenBankingModulo _modulo;
        /// <summary>
        /// Built from the sandbox flag of _modulo. Its client id gates every public entry point and
        /// goes into each connection URL.
        /// </summary>
        private readonly AutorizacaoProxyOpenBankingModel _auth;

        public OpenBankingProxyWebSocket()
        {
            _fila = new CustomQueue();

            _modulo = new OpenBankingModulo();

            Guids = new List<string>();
            Sockets = new Dictionary<string, HubConnection>();
            token = new System.Threading.CancellationToken();

            _auth = new AutorizacaoProxyOpenBankingModel(_modulo.IsSandBox());

            // Outside a release build, or when the client id still equals this literal, the object
            // is left with no connections at all.
            if (new InfoAplicacaoModulo().Release && !_auth.clientId.Equals("@STONEBANKING_CLIENT_ID@"))
            {
                BuscaContas();
                // BuscaContas clears Guids on failure, so a lookup error arrives here as zero
                // accounts and nothing is started.
                if (Guids.Count > 0)
                {
                    // Every connection must be in Sockets before ConfigureHandler starts it,
                    // because the retry loop exits at once for a connection not found there.
                    IniciaSockets();
                    ConnectSockets();
                }
            }

        }

        public void AddSocket(string AccountId)
        {

            // Same gate as the constructor, so outside it this call does nothing. CreateConnection
            // runs before TryAdd, so an id already present builds a connection that is discarded
            // unstarted while the existing one is kept.
            if (new InfoAplicacaoModulo().Release && !_auth.clientId.Equals("@STONEBANKING_CLIENT_ID@"))
                if (Sockets.TryAdd(AccountId, CreateConnection(AccountId)))
                    ConfigureHandler(Sockets[AccountId]);

        }

        public void RemoveSocket(string AccountId)
        {

            if (new InfoAplicacaoModulo().Release && !_auth.clientId.Equals("@STONEBANKING_CLIENT_ID@"))
            {
                // An unknown id yields null and the method does nothing.
                HubConnection socket = Sockets.GetValueOrDefault(AccountId);

                if (socket != null)
                {
                    // The connection is removed before it is stopped and disposed. Each step
                    // blocks the caller until it finishes.
                    Sockets.Remove(AccountId);

                    // Because the id is already gone, the Closed handler raised by stopping finds
                    // the hub missing from Sockets and its reconnect loop exits without retrying.
                    socket.StopAsync(token).Wait();

                    socket.DisposeAsync().AsTask().Wait();
                }
            }
        }

        #region "Auxiliar"

        /// <summary>
        /// Any lookup failure counts as not found, so the caller then logs an error rather than a
        /// duplicate.
        /// </summary>
        private bool ExisteEvento(string Id)
        {
            try
            {
                return _modulo.BuscaEventoPorId(Id) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Both log helpers tag entries with the OpenBanking process and the external-source
        /// operation; this one takes a severity, the other an exception.
        /// </summary>
        private void GravaLogNotificacaoAsync(string Descricao, EnumListaSeveridades Severidade = EnumListaSeveridades.Sucesso)
        {

            SisLogBaseModel logBase = new SisLogBaseModel
            {
                Processo = EnumListaProcessos.OpenBanking,
                Operacao = (int)EnumListaOperacoes.AcessoFontesExternas,
                Descricao = Descricao
            };

            SisLogSingleton.GravarLogAsync(logBase, Severidade);

        }

        private void GravaLogErroAsync(string Descricao, Exception E)
        {

            SisLogBaseModel logBase = new SisLogBaseModel
            {
                Processo = EnumListaProcessos.OpenBanking,
                Operacao = (int)EnumListaOperacoes.AcessoFontesExternas,
                Descricao = Descricao
            };

            SisLogSingleton.GravarLogExcecaoAsync(logBase, E);

        }

        /// <summary>
        /// Stores the event before any handler runs, so the stored row acts as the idempotency
        /// record. True means newly stored and the caller may dispatch; false means null input, an
        /// empty id or a failed write, and the message is dropped.
        /// </summary>
        private bool GravaMensagemWebSocket(OpenBankingResponse Registro)
        {
            if (Registro != null)
            {
                // Only an id equal to the empty string is skipped here; a null id passes this
                // check.
                if (Registro.payload?.idempotentEventId != string.Empty)
                {
                    try
                    {
                        _modulo.GravaEvento(new FinWsOpenBankingModel()
                        {
                            IdIdempotencia = Registro.payload.idempotentEventId,
                            IdConta = Registro.payload.accountId,
                            TipoEvento = Registro.payload.eventType,
                            DtaProcessamentoEvento = DateTime.Now,

                        });

                        GravaLogNotificacaoAsync("Recebimento de mensagem via WebSocket: " + Registro.payload.eventType, EnumListaSeveridades.Sucesso);

                        return true;
                    }
                    catch (Exception E)
                    {
                        // A failed write whose id is then found stored is logged as information
                        // about an already processed event, not as an error.
                        if (ExisteEvento(Registro.payload.idempotentEventId))
                        {
                            GravaLogNotificacaoAsync("Evento de identificador [" + Registro.payload.idempotentEventId + "] já processado.", EnumListaSeveridades.Informacao);
                        }
                        else
                        {
                            GravaLogErroAsync("Erro ao gravar evento recebido via WebSocket.", E);
                        }

                        return false;
                    }
                }
            }

            return false;

        }


        #endregion

        #region "Métodos do WebSocket"

        private void BuscaContas(){
            try
            {
                Guids.AddRange(_modulo.ObtemListaContas());
            }
            catch (Exception e)
            {
                GravaLogErroAsync("Erro ao buscar contas para conexão via WebSocket.", e);
                // Clearing leaves Guids empty so the constructor opens no connections after a
                // failed lookup.
                Guids.Clear();
            }

        }

        private string GetURLWebSocket()
        {

            return StoneOpenBankingUtils.UrlWebSocketProxy(_auth.isSandbox());
        }

        /// <summary>
        /// Retries StartAsync every 5 seconds until it succeeds. It gives up if the token is
        /// cancelled, which a default token never is, or once the account has been removed.
        /// </summary>
        private async Task<bool> ConnectToHubAsync(HubConnection Hub)
        {

            while (Sockets.ContainsValue(Hub))
            {
                try
                {
                    await Hub.StartAsync(token);

                    return true;
                }
                catch when (token.IsCancellationRequested)
                {
                    return false;
                }
                catch (Exception e)
                {
                    // Failures go only to the console, not to SisLog; after a 5 second wait the
                    // loop checks Sockets again before retrying.
                    Console.WriteLine(e.Message);
                    await Task.Delay(5000);
                }
            }

            return false;
        }

        /// <summary>
        /// Build does not connect; the connection is started later by ConfigureHandler. The client
        /// id and account id go into the query string, e.g. base?ClientId=c&amp;AccountId=a.
        /// </summary>
        private HubConnection CreateConnection(string AccountId)
        {
            string UrlConexao = $"{GetURLWebSocket()}?ClientId={_auth.clientId}&AccountId={AccountId}";

            var conn = new HubConnectionBuilder()
                .WithUrl(UrlConexao)
                .Build();

            return conn;
        }

        private void ConfigureHandler(HubConnection conn)
        {
            // On close, the handler blocks inside the event and keeps retrying the connection
            // until it succeeds, unless the account has been removed.
            conn.Closed += async (error) =>
            {
                Console.WriteLine("Connection is closed: {0}", error?.Message);

                await ConnectToHubAsync(conn);
            };

            // Each message on the hub's Handle method runs this pipeline: log the raw JSON,
            // deserialize it, store it, map it to a handler and enqueue the run.
            conn.On<string>("Handle", async (message) =>
            {
                try
                {
                    // The raw text is parsed as dynamic only to attach it to the detail log;
                    // malformed JSON throws here and is logged by the catch below.
                    SisLogSingleton.GravarLogDetalhesAsync(new SisLogBaseModel
                    {
                        Processo = EnumListaProcessos.OpenBanking,
                        Operacao = (int)EnumListaOperacoes.AcessoFontesExternas,
                        Descricao = "Mensagem recebida. Aplicação: [" + new MelveLin.Geral.Modulos.InfoAplicacaoModulo().ObterInfoAplicacao().diretorioAplicacao + "]"
                    }, EnumListaSeveridades.Sucesso, JsonConvert.DeserializeObject<dynamic>(message));

                    var event_obj = JsonConvert.DeserializeObject<OpenBankingResponse>(message);

                    // Dispatch follows only a successful store, so a redelivered event id is not
                    // handled twice.
                    if (GravaMensagemWebSocket(event_obj))
                    {
                        var handler = OpenBankingUtils.MapeiaMensagem(event_obj);

                        // A null handler, for unmapped or ignored event types, means the event
                        // stays stored but nothing runs.
                        if (handler != null)
                            _fila.Enfileirar(() => Task.Run(() => { handler.Run(); }));
                    }
                }
                catch (Exception e)
                {
                    GravaLogErroAsync("Erro ao mapear mensagem recebida via WebSocket.", e);
                }

                // Keeps the lambda asynchronous; nothing real is awaited.
                await Task.CompletedTask;
            });

            // Connects in the background, so an unreachable hub keeps retrying without stalling
            // the caller or the other accounts.
            _ = ConnectToHubAsync(conn);
        }

        private void IniciaSockets()
        {

            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = $"Iniciando conexão com websockets. Aplicação: [" + new MelveLin.Geral.Modulos.InfoAplicacaoModulo().ObterInfoAplicacao().diretorioAplicacao + "]",
                Processo = EnumListaProcessos.OpenBanking,
                Operacao = (int)EnumListaOperacoes.AcessoFontesExternas

            }, EnumListaSeveridades.Debug);

            // Guids is not checked for duplicates; a repeated id makes Dictionary.Add throw, and
            // the constructor has no catch around this call.
            for (int i = 0; i < Guids.Count; i++)
            {
                string key = Guids[i];
                Sockets.Add(key, CreateConnection(key));
            }
        }

        /// <summary>
        /// Wires handlers and starts every connection built by IniciaSockets; each start runs in
        /// the background, so this returns without waiting for any hub.
        /// </summary>
        private void ConnectSockets()
        {
            foreach (var item in Sockets)
            {
                ConfigureHandler(item.Value);
            }
        }

        #endregion
    }
}
