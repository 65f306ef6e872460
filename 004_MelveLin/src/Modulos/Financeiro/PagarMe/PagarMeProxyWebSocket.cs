/*
 * Holds one SignalR hub connection per payment-gateway account and turns each pushed message into
 * a stored record and a serially run handler. The constructor loads account ids from
 * GerRevendaModulo into _guids, builds a connection per id into _sockets, then wires handlers and
 * starts each one in the background. _sockets is shared with the reconnect loop, which retries
 * only while its connection is still a value there, so removing an account ends retries. Messages
 * are deduplicated by data id and event type through FatWsMensageriaModulo, mapped by PagarMeUtils
 * and run through CustomQueuePagarMe.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static MelveLin.Modulos.Financeiro.PagarMe.PagarMeUtils;

namespace MelveLin.Modulos.Financeiro.PagarMe
{
    public sealed class PagarMeProxyWebSocket : IPagarMeProxyWebSocket
    {
        /// <summary>
        /// Keyed by account id; membership here keeps a connection's reconnect loop running.
        /// </summary>
        private readonly Dictionary<string, HubConnection> _sockets;
        private readonly List<string> _guids;
        /// <summary>
        /// Default token that never signals cancellation; passed when starting and stopping
        /// connections.
        /// </summary>
        private readonly CancellationToken _token;
        /// <summary>
        /// One queue shared by all connections, so handlers from every account run one at a time.
        /// </summary>
        private readonly CustomQueuePagarMe _fila;
        private readonly FatWsMensageriaModulo _mensageria;

        #region "Construtor"
        public PagarMeProxyWebSocket()
        {
            // Any failure during setup is logged and not rethrown. A field left unset before the failure can
            // make later calls throw.
            try
            {
                _sockets = new Dictionary<string, HubConnection>();
                _guids = new List<string>();
                _token = new CancellationToken();
                _fila = new CustomQueuePagarMe();
                _mensageria = new FatWsMensageriaModulo();

                BuscaContas();

                // BuscaContas clears _guids on failure, so a failed lookup means no connections
                // are built.
                if (_guids != null && _guids.Count > 0)
                {
                    IniciaSockets();
                    ConnectSockets();
                }
            }
            catch (Exception e)
            {
                GravaLogErroAsync("Erro ao iniciar conexões via WebSocket.", e);
            }

        }

        #endregion

        public void AddSocket(string AccountId)
        {
            // Not wrapped in a try, so a failure from CreateConnection reaches the caller.
            // CreateConnection runs before TryAdd, so an id already present gets a throwaway
            // connection that is never started.
            if (_sockets.TryAdd(AccountId, CreateConnection(AccountId)))
                ConfigureHandler(_sockets[AccountId]);

        }

        public void RemoveSocket(string AccountId)
        {
            // An unknown id yields null and the method does nothing.
            HubConnection socket = _sockets.GetValueOrDefault(AccountId);

            if (socket != null)
            {
                // The connection is removed, then stopped, then disposed, and each step blocks the
                // caller.
                _sockets.Remove(AccountId);

                // The Closed handler raised by stopping finds the hub gone from _sockets, so its
                // reconnect loop returns without retrying.
                socket.StopAsync(_token).Wait();

                socket.DisposeAsync().AsTask().Wait();
            }

        }

        #region "Metodos de Conexão Websocket"

        /// <summary>
        /// Must run after IniciaSockets has filled _sockets, since each retry loop exits at once
        /// for a connection not found there.
        /// </summary>
        private void ConnectSockets()
        {
            foreach (var item in _sockets)
            {
                ConfigureHandler(item.Value);
            }
        }

        private void BuscaContas()
        {
            try
            {
                _guids.AddRange(new GerRevendaModulo().ObterListaAccountIdPosConnect());
            }
            catch (Exception e)
            {
                GravaLogErroAsync("Erro ao buscar contas para conexão via WebSocket.", e);
                // Leaves _guids empty so the constructor starts nothing.
                _guids.Clear();
            }
        }

        private HubConnection CreateConnection(string accountId)
        {
            try
            {
                // The account id goes into the query string of the hub path, e.g.
                // base/pagarmehub?accountId=a. Build does not connect.
                string urlConexao = $"{UrlWebSocketProxy()}/pagarmehub?accountId={accountId}";

                var conn = new HubConnectionBuilder()
                    .WithUrl(urlConexao)
                    .Build();

                return conn;
            }
            catch (Exception)
            {

                // Rethrows unchanged, so the catch adds no handling.
                throw;
            }
        }

        /// <summary>
        /// Retries StartAsync every 5 seconds with no upper limit. It returns false on
        /// cancellation, which a default token never signals, or once the account has been removed.
        /// </summary>
        private async Task<bool> ConnectToHubAsync(HubConnection Hub)
        {

            while (_sockets.ContainsValue(Hub))
            {
                try
                {
                    await Hub.StartAsync(_token);

                    return true;
                }
                catch when (_token.IsCancellationRequested)
                {
                    return false;
                }
                catch (Exception e)
                {
                    // Errors go only to the console; after 5 seconds the loop rechecks _sockets
                    // before trying again.
                    Console.WriteLine(e.Message);
                    await Task.Delay(5000);
                }
            }

            return false;
        }

        #endregion

        #region "Métodos de Log"

        /// <summary>
        /// Both log helpers tag entries with the PagarMe process and the external-source operation.
        /// </summary>
        private void GravaLogNotificacaoAsync(string Descricao, EnumListaSeveridades Severidade = EnumListaSeveridades.Sucesso)
        {
            SisLogBaseModel logBase = new SisLogBaseModel
            {
                Processo = EnumListaProcessos.PagarMe,
                Operacao = (int)EnumListaOperacoes.AcessoFontesExternas,
                Descricao = Descricao
            };

            SisLogSingleton.GravarLogAsync(logBase, Severidade);
        }

        private void GravaLogErroAsync(string descricao, Exception e)
        {
            SisLogBaseModel logBase = new SisLogBaseModel
            {
                Processo = EnumListaProcessos.PagarMe,
                Operacao = (int)EnumListaOperacoes.AcessoFontesExternas,
                Descricao = descricao
            };

            SisLogSingleton.GravarLogExcecaoAsync(logBase, e);
        }

        #endregion

        #region "Métodos Mensageria"

        /// <summary>
        /// Returns true only when the message is new and was stored, the only case in which a
        /// handler is dispatched. Null input, an empty data id, an already known message or a
        /// failed write all return false.
        /// </summary>
        private bool GravaMensagemWebSocket(PagarMeResponse response)
        {
            if (response != null)
            {
                // Only an id equal to the empty string is skipped; a null id passes this check.
                if (response.Payload?.Data?.Id != string.Empty)
                {
                    try
                    {
                        // A message is known by the pair of data id and event type, so charge.paid
                        // and then charge.refunded for the same data id are both stored and
                        // handled, while a second charge.paid for it is dropped.
                        if (!_mensageria.ExisteMensagem(response.Payload.Data.Id, response.Payload.EventType))
                        {
                            _mensageria.GravaMensagem(new FatWsMensageriaModel()
                            {
                                Id = (long)new FuncoesGerais().BuscaProximoNumero(1, 1, "FAT_WS_MENSAGERIA", "ID", 1, "", 0),
                                TipoProjeto = "POSCONNECT",
                                IdEvento = response.Payload.Data.Id,
                                TipoEvento = response.Payload.EventType,
                                IdConta = response.Payload.AccountId,
                                IdHook = response.Payload.MessageId,
                                DtaProcessamentoEvento = DateTime.Now,
                            });

                            GravaLogNotificacaoAsync("Recebimento de mensagem via WebSocket: " + response.Payload.EventType, EnumListaSeveridades.Sucesso);

                            return true;
                        }
                        else
                            return false;

                    }
                    catch (Exception e)
                    {
                        // The existence check is repeated after a failed write; if the pair is now
                        // found, the failure is logged as information about an already processed
                        // event rather than as an error.
                        if (_mensageria.ExisteMensagem(response.Payload.Data.Id, response.Payload.EventType))
                        {
                            GravaLogNotificacaoAsync("Evento de identificador [" + response.Payload.Data.Id + "] já processado.", EnumListaSeveridades.Informacao);
                        }
                        else
                        {
                            GravaLogErroAsync("Erro ao gravar evento recebido via WebSocket.", e);
                        }

                        return false;
                    }
                }
            }

            return false;
        }

        #endregion

        #region "Metodos de Conexão Websocket"

        private void ConfigureHandler(HubConnection conn)
        {
            // On close, the handler keeps retrying inside the event until it connects again or the
            // account is removed.
            conn.Closed += async (error) =>
            {
                Console.WriteLine("Connection is closed: {0}", error?.Message);

                await ConnectToHubAsync(conn);
            };

            // Each Handle message is deserialized, stored, mapped and enqueued; unlike the
            // open-banking proxy, the raw text is not logged first.
            conn.On<string>("Handle", async (message) =>
            {
                try
                {
                    var event_obj = JsonConvert.DeserializeObject<PagarMeResponse>(message);

                    // A handler runs only after the message is stored, so a redelivered message is
                    // not handled twice.
                    if (GravaMensagemWebSocket(event_obj))
                    {
                        var handler = PagarMeUtils.MapeiaMensagem(event_obj);

                        // The queue awaits the Task.Run task, so an exception from handler.Run is
                        // logged by CustomQueuePagarMe, not by the catch below.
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

        /// <summary>
        /// Builds every connection before any is configured. A duplicate account id makes
        /// Dictionary.Add throw, which the constructor logs.
        /// </summary>
        private void IniciaSockets()
        {
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = $"Iniciando conexão com websockets. Aplicação: [" + new MelveLin.Geral.Modulos.InfoAplicacaoModulo().ObterInfoAplicacao().diretorioAplicacao + "]",
                Processo = EnumListaProcessos.PagarMe,
                Operacao = (int)EnumListaOperacoes.AcessoFontesExternas

            }, EnumListaSeveridades.Debug);

            for (int i = 0; i < _guids.Count; i++)
            {
                string key = _guids[i];
                // Connections are only built here; ConnectSockets wires and starts them.
                _sockets.Add(key, CreateConnection(key));
            }
        }

        #endregion
    }
}
