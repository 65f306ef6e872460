/*
 * Runs three PLR API operations for one empresa/revenda pair. The first is a credit-limit load
 * that reads local rows, sends them in batches of 500 and marks accepted batches locally. The
 * other two import orders and branch transfers, taking them either from one uploaded file or from
 * a list fetched from the API. Every method resolves the pair's settings through
 * RetornaPlrApiParametros and records progress and the end of the run through GravarMonitorLogs.
 * The credit-limit load turns any failure into an error monitor entry and returns normally. Both
 * imports first check that the pair uses the PLR API and that required parameters are filled, and
 * on failure they log through SisLogSingleton and rethrow.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        #region Métodos Públicos
        /// <summary>
        /// Never throws to its caller. Any exception, including the one rethrown by
        /// RemoveLimiteCredito, ends in a monitor entry of type E. That entry is built from pFiltro
        /// rather than parametros, because parametros may not have been resolved yet when the error
        /// occurs.
        /// </summary>
        public async Task RodarCargaLimiteCreditoAsync(PlrApiCargaLimiteCreditoRequest pFiltro)
        {
            var operacao = (int)EnumListaOperacoesRenaultPlrApi.CargaLimiteCredito;
            try
            {
                var parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);
                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = "Início do Processo"
                });

                // The comparison is with the char 'S' only, so 's' or any other value keeps the
                // existing rows. The delete runs before the query is built, and a delete failure
                // stops the load before anything is read or sent.
                if (pFiltro.CargaInicial.Equals('S')) // Se carga nova, remove todos limite existente
                    RemoveLimiteCredito(pFiltro);

                var sql = MontaSqlCargaLimiteCredito(pFiltro);
                var dadosLimiteCredito = await DbContext.ObterListaAsync<PlrApiCargaLimiteCreditoModel>(sql);
                // A null or empty result ends the run here with its own closing message and no API
                // call. This early return skips the final "Fim do Processo." entry written at the
                // end of the loop.
                if (dadosLimiteCredito == null || dadosLimiteCredito.Count <= 0)
                {
                    GravarMonitorLogs(new PlrApiMonitorLogModel
                    {
                        TipoLog = EnumAcaoExecutada.R.ToString(),
                        Operacao = operacao,
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Descricao = "Fim do Processo. Nenhum item foi encontrado para envio."
                    });

                    return;
                }

                var cargaLimiteCredito = MapPlrApiCargaLimiteCreditoEnvio(dadosLimiteCredito, parametros.IdConcessionariaMuvstok);

                // Dividir a lista em lotes de 500
                var batchSize = 500;
                // Splits the list by position. Each item is paired with its index and grouped on
                // index / 500, which keeps the original order. For example, 1,234 items become
                // batches of 500, 500 and 234.
                var batches = cargaLimiteCredito
                    .Select((value, index) => new { value, index })
                    .GroupBy(x => x.index / batchSize)
                    .Select(g => g.Select(x => x.value).ToList())
                    .ToList();

                // count is the running total of items sent, used only in the progress message.
                // With 1,234 items the entries read "Enviado 500 de 1234", then 1000, then 1234.
                var count = 0;
                for (var i = 0; i < batches.Count; i++)
                {
                    var batch = batches[i];
                    count += batch.Count;

                    // Each batch is awaited before the next one is sent, so batches go out one
                    // after another. An exception stops the remaining batches and jumps to the
                    // catch, and the batches already sent and updated stay as they are.
                    var dadosRetornoMuvstok = await EnvioPlrApi<List<PlrApiCargaRetorno>>(batch, parametros, operacao);

                    // The whole batch is marked locally as soon as one returned item has Status
                    // "OK" after trimming and upper-casing. A batch with some rejected items is
                    // therefore still updated in full, and a batch with no "OK" item is not
                    // updated at all.
                    if (dadosRetornoMuvstok.FindAll(r => r.Status.Trim().ToUpper() == "OK").Count > 0)
                        renLimiteCreditoModulo.AtualizaLimiteCreditoListaCliente(batch);

                    // TrataRetornoApiCarga turns the API reply into text that is appended to this
                    // batch's progress entry.
                    var retorno = TrataRetornoApiCarga(dadosRetornoMuvstok);

                    GravarMonitorLogs(new PlrApiMonitorLogModel
                    {
                        TipoLog = EnumAcaoExecutada.R.ToString(),
                        Operacao = operacao,
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Descricao = $"Enviado {count} de {cargaLimiteCredito.Count()} Processo. {retorno}"
                    });
                }
                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = "Fim do Processo."
                });
            }
            catch (Exception ex)
            {
                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.E.ToString(),
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Operacao = operacao,
                    Descricao = "Erro no Processo"
                }, excecao: ex);
            }
        }

        /// <summary>
        /// Deletes every row of REN_LIMITE_CREDITO inside a transaction; the SQL has no empresa or
        /// revenda condition. pFiltro is used only to fill the error log. On failure it logs, rolls
        /// back and rethrows, so the calling load stops before reading new data.
        /// </summary>
        private void RemoveLimiteCredito(PlrApiCargaLimiteCreditoRequest pFiltro)
        {
            try
            {
                var tran = DbContext.IniciaTransacao();
                var sql = "DELETE FROM REN_LIMITE_CREDITO";
                DbContext.Execute(sql, null, tran);
                DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = EnumListaProcessos.RenaultPlrApi,
                    Operacao = (int)EnumListaOperacoesRenaultPlrApi.CargaLimiteCredito,
                    Descricao = "Erro durante a carga inicial de Limite de Crédito do PLR Api Renault."
                }, ex);
                // Rollback comes after the log call and before the rethrow, so the transaction
                // opened above is closed before the exception leaves the method.
                DbContext.RollbackTransaction();

                throw;
            }
        }
        #endregion
        #region PlrApi Pedido Exportar
        /// <summary>
        /// Imports orders for the pair and returns a summary with the number created and the number
        /// that failed. A non-empty file takes precedence over the API and yields a single order.
        /// Validation errors and an empty order list are raised as BeltaroException, logged and
        /// rethrown, while failures of single orders are only counted.
        /// </summary>
        public async Task<string> PedidoExportarAsync(PlrApiExportarPedidosRequest pFiltro, IFormFile file)
        {
            var operacao = (int)EnumListaOperacoesRenaultPlrApi.PedidoExportar;
            try
            {
                // Valida se a revenda/empresa utiliza PLR API
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                    throw new BeltaroException(string.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda));

                var parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);
                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = "Início do Processo"
                });

                // Verifica se nos parâmetros da empresa/revenda possui & preenchido os dados necessários para processar o pedido
                var listaParametros = new List<(string, string)>
                {
                    ("Observação padrão", parametros.ObservacaoPadraoPlrApi.ToString()),
                    ("Condição de pagamento", parametros.CondicaoPlrApi.ToString()),
                    ("Via transporte", parametros.ViaTransportePlrApi.ToString()),
                    ("Tipo do pedido", parametros.TipoPedidoPlrApi?.ToString()),
                    ("Fornecedor", parametros.FornecedorPlrApi.ToString()),
                    ("Comprador", parametros.PedidoComprador),
                    ("Vendedor", parametros.PedidoVendedor)
                };

                // Collects every required parameter whose value is null or empty and names them
                // all in one message. For example, if Comprador and Vendedor are both blank, the
                // message is "Verificar os parâmetros da empresa: Comprador,Vendedor".
                var parametrosNaoPrenchidos = listaParametros.FindAll(value => string.IsNullOrEmpty(value.Item2));
                if (parametrosNaoPrenchidos.Count > 0)
                    throw new BeltaroException("Verificar os parâmetros da empresa: " + string.Join(",", parametrosNaoPrenchidos.Select(c => c.Item1)));

                List<PlrApiPedidoExportarResponse> dadosPedidosMuvstok;
                // origemPedidoPlr records whether the orders came from the file or from the API.
                // It is passed to ProcessoGravarPedido for every order.
                OrigemPedidoPlr origemPedidoPlr;

                if (file != null && file.Length > 0)
                {
                    // Obtém os dados do pedido Muvstok do arquivo
                    var pedido = MapPedidosDoArquivo(file);
                    // The group code read from the file must equal the pair's configured
                    // IdConcessionariaMuvstok. A mismatch rejects the file before any order is
                    // written.
                    if (!pedido.CodigoGrupoEmpresa.Equals(parametros.IdConcessionariaMuvstok))
                        throw new BeltaroException("Arquivo de pedido não processado. Código grupo empresa inválido.");

                    dadosPedidosMuvstok = new List<PlrApiPedidoExportarResponse> { pedido };
                    origemPedidoPlr = OrigemPedidoPlr.Arquivo;
                }
                else
                {
                    #region Envio via API
                    // Obtém lista de pedidos Muvstok disponível na API
                    var urlParameters = new Dictionary<string, string>();
                    urlParameters.Add("codigoGrupoEmpresa", parametros.IdConcessionariaMuvstok.ToString());

                    // Without a file, the API is called with no body and with codigoGrupoEmpresa
                    // as a URL parameter. The response is returned as the list of pending orders.
                    dadosPedidosMuvstok = await EnvioPlrApi<List<PlrApiPedidoExportarResponse>>(null, parametros, operacao, urlParameters);
                    origemPedidoPlr = OrigemPedidoPlr.API;
                    #endregion
                }

                // Finding zero orders, from either source, is treated as an error that reaches the
                // outer catch, not as a normal end.
                if (dadosPedidosMuvstok.Count <= 0)
                    throw new BeltaroException("Não foi encontrado nenhum pedido para ser importado");

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Pedidos a serem processados: {dadosPedidosMuvstok.Count}"
                });

                var pedidosMicrovix = new List<string>();
                var pedidosQtdErros = 0;
                // Each order is handled on its own. On success its generated code is collected. On
                // failure the error count grows, the exception is logged with the order's
                // CodigoPedido, and the loop moves on, so one bad order does not stop the others.
                foreach (var pedidoMuvstok in dadosPedidosMuvstok)
                {
                    try
                    {
                        var codPedidoMicrovix = ProcessoGravarPedido(pedidoMuvstok, pFiltro, parametros, origemPedidoPlr);

                        pedidosMicrovix.Add(codPedidoMicrovix);
                        GravarMonitorLogs(new PlrApiMonitorLogModel
                        {
                            TipoLog = EnumAcaoExecutada.R.ToString(),
                            Operacao = operacao,
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            Descricao = "Pedido processado com suscesso [" + codPedidoMicrovix + "]"
                        });
                    }
                    catch (Exception ex)
                    {
                        pedidosQtdErros++;
                        SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            Processo = EnumListaProcessos.RenaultPlrApi,
                            Operacao = operacao,
                            Descricao = "Erro ao processar pedido [" + pedidoMuvstok.CodigoPedido + "]"
                        }, ex);
                        continue;
                    }
                }
                // For example, three orders where one fails give "Pedidos criados [2] Pedidos com
                // erro [1]". This text is both logged and returned.
                var retorno = $"Pedidos criados [{pedidosMicrovix.Count}] Pedidos com erro [{pedidosQtdErros}]";

                // Content holds every order received, serialized as JSON, including the ones that
                // failed, so the closing entry keeps the full input of the run.
                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = "Fim do processo. " + retorno,
                    Content = JsonConvert.SerializeObject(dadosPedidosMuvstok)
                });

                return retorno;
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = EnumListaProcessos.RenaultPlrApi,
                    Operacao = operacao,
                    Descricao = "Não foi possível executar o processo."
                }, ex);
                // The original exception is rethrown after logging so the caller still sees it.
                throw;
            }
        }
        #endregion
        #region PlrApi Transferência Filiais
        // Busca e processa transferências Muvstok
        public async Task<string> PedidoExportarRealocacao(PlrApiTransferenciaFiliaisRequest pFiltro, IFormFile file)
        {
            // Follows the same steps as the order import, with three differences. No start entry
            // is logged, the required parameters are the contact and counter-service defaults, and
            // the whole list goes to ProcessoTransferenciaFilial in a single call. A failure
            // inside that call therefore fails the whole run.
            var operacao = (int)EnumListaOperacoesRenaultPlrApi.PedidoExportarRealocacao;
            try
            {
                // Valida se a revenda/empresa utiliza PLR API
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                    throw new BeltaroException(string.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda));

                var parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);

                // Verifica se nos parâmetros da empresa/revenda possui & preenchido os dados necessários para processar transferência
                var listaParametros = new List<(string, string)>
                {
                    ("Tipo do Contato", parametros.TipoContatoPlrApi?.ToString()),
                    ("Sub Tipo do Contato", parametros.SubTipoContatoPlrApi?.ToString()),
                    ("Forma de Contato", parametros.FormaContatoPlrApi?.ToString()),
                    ("Origem do Tráfego", parametros.OrigemTrafegoPlrApi?.ToString()),
                    ("Vendedor Padrão do Atendimento Balcão", parametros.VendedorPadraoAtendiBalcao?.ToString()),
                    ("Transação Padrão do Atendimento Balcão", parametros.TransacaoPadraoAtendiBalcao),
                };
                // Works like the order check. A tuple whose ToString() target is null also counts
                // as missing, because ?. yields null. TransacaoPadraoAtendiBalcao is already a
                // string and is tested as it is.
                var parametrosNaoPrenchidos = listaParametros.FindAll(value => string.IsNullOrEmpty(value.Item2));
                if (parametrosNaoPrenchidos.Count > 0)
                    throw new BeltaroException("Verificar os parâmetros da empresa: " + string.Join(",", parametrosNaoPrenchidos.Select(c => c.Item1)));

                List<PlrApiTransferenciaFilialResponse> dadosTransferenciaMuvstok;
                if (file != null && file.Length > 0)
                {
                    // Obtém a transferência Muvstok do arquivo
                    var transferencia = MapTransferenciaFilialDoArquivo(file);
                    // A file whose group code differs from the pair's IdConcessionariaMuvstok is
                    // rejected before any transfer is processed.
                    if (!transferencia.CodigoGrupoEmpresa.Equals(parametros.IdConcessionariaMuvstok))
                        throw new BeltaroException("Arquivo de transferência não processado. Código grupo empresa inválido.");

                    dadosTransferenciaMuvstok = new List<PlrApiTransferenciaFilialResponse> { transferencia };
                }
                else
                {
                    #region Envio via API
                    // Obtém lista de transferências Muvstok disponível na API
                    var urlParameters = new Dictionary<string, string>();
                    urlParameters.Add("codigoGrupoEmpresa", parametros.IdConcessionariaMuvstok.ToString());

                    dadosTransferenciaMuvstok = await EnvioPlrApi<List<PlrApiTransferenciaFilialResponse>>(null, parametros, operacao, urlParameters);
                    #endregion
                }

                // An empty transfer list, from the file or the API, is raised as an error rather
                // than ending quietly.
                if (dadosTransferenciaMuvstok.Count <= 0)
                    throw new BeltaroException("Não foi encontrado nenhuma transferência a ser processada");

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Transferências a serem processadas: {dadosTransferenciaMuvstok.Count}"
                });

                // Processa as transferências
                ProcessoTransferenciaFilial(pFiltro.Usuario, dadosTransferenciaMuvstok);

                // Reached only if ProcessoTransferenciaFilial returns without throwing. The
                // message returned below is fixed and carries no counts, unlike the order import.
                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Fim do processo.",
                    Content = JsonConvert.SerializeObject(dadosTransferenciaMuvstok)
                });

                return "Processo realizado com sucesso.";
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = EnumListaProcessos.RenaultPlrApi,
                    Operacao = operacao,
                    Descricao = "Não foi possível executar o processo."
                }, ex);
                // The exception is logged with the operation code and then rethrown unchanged, so
                // the caller decides how to report it.
                throw;
            }
        }
        #endregion
    }
}
