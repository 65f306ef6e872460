/*
 * Starts background jobs that load data from the database and send it to the PLR API, for a given
 * Empresa and Revenda pair. Each Disparar method first checks renParametroModulo.UtilizaPlrApi and
 * throws a BeltaroException with status 412 when the pair is not enabled. Otherwise it starts the
 * matching Rodar method on a thread-pool task without awaiting it, and returns
 * MENSAGEM_RETORNO_PROCESSO_ASSINCRONO at once. The Rodar methods run the query, map the rows,
 * send them in batches of 200 through EnvioPlrApi and record progress with GravarMonitorLogs.
 * Operation codes 5, 6 and 7 tie the exception log entries of the dispatch methods to the monitor
 * log entries of each job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.SisLog.Modulo;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Renault
{
	public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
	{
        /// <summary>
        /// Returns as soon as the job is queued, so the caller never learns whether the load
        /// succeeded. The outcome is visible only in the monitor log entries written with operation
        /// 5.
        /// </summary>
        public string DispararProcessoCargaVeiculo(PlrApiCargaVeiculoRequest pFiltro)
        {
            try
            {
                // This check runs on the caller's thread, so a disabled pair fails with the 412
                // error before any background work starts.
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                {
                    throw new BeltaroException(String.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda), null, 412);
                }


                // The Task returned by RodarCargaVeiculoAsync is discarded. Failures are handled
                // by that method's own catch block, which writes an "E" entry to the monitor log.
                Task.Run(() => { RodarCargaVeiculoAsync(pFiltro); });
                return MENSAGEM_RETORNO_PROCESSO_ASSINCRONO;

            }
            catch (Exception e)
            {

                // Uses operation 5, the same code the vehicle job uses in its monitor log. The
                // exception is rethrown afterwards, so the caller still receives the 412 error or
                // any other failure.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = EnumListaProcessos.RenaultPlrApi,
                    Operacao = 5,
                    Descricao = $"Erro no processo de transmissão da Carga de Veículo do PLR Api Renault."
                }
                                       , e);

                throw;
            }
        }

        public async Task RodarCargaVeiculoAsync(PlrApiCargaVeiculoRequest pFiltro)
        {
            // Operation code 5 tags every monitor log entry of this run, including the error entry
            // in the catch block.
            int operacao = 5;

            try
            {
                // The returned parameters supply Empresa and Revenda for the logs and are passed
                // to every EnvioPlrApi call. If this call throws, the catch block logs with the
                // values from pFiltro instead.
                var parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = "R",//Registro
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Início do Processo"
                });

                var (sql, objetoSql) = MontaSqlCargaVeiculo(pFiltro);

                var cargaVeiculo = await DbContext.ObterListaAsync<PlrApiCargaVeiculoModel>(sql, objetoSql);
                // A null or empty query result ends the run with a closing log entry, and the API
                // is never called.
                if (cargaVeiculo == null || cargaVeiculo.Count <= 0)
                {
                    GravarMonitorLogs(new PlrApiMonitorLogModel
                    {
                        TipoLog = "R",//Registro
                        Operacao = operacao,
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Descricao = $"Fim do Processo. Nenhum item foi encontrado para envio."
                    });
                    return;
                }

                // From here on, logs and batches use the mapped collection, so the counts reported
                // are of mapped items, not raw rows.
                var cargaVeiculoV2 = MapPlrApiCargaVeiculoEnvio(cargaVeiculo);

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = "R",//Registro
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Foram encontrados {cargaVeiculoV2.Count()} items a serem enviados."
                });

                var batchSize = 200; // Tamanho do batch
                // Integer division of each index by 200 gives the batch key. For example, 450
                // items get keys 0 for indices 0–199, 1 for 200–399 and 2 for 400–449, which
                // yields three batches of 200, 200 and 50. GroupBy yields groups in the order
                // their keys first appear, so batches keep the original item order.
                var batches = cargaVeiculoV2.Select((value, index) => new { value, index })
                                   .GroupBy(x => x.index / batchSize)
                                   .Select(g => g.Select(x => x.value).ToList()).ToList();

                int count = 0;
                for (int i = 0; i < batches.Count; i++)
                {
                    var items = batches[i];
                    // The running total is updated before the send. With 450 items, the log after
                    // the second batch reads "Enviado 400 de 450".
                    count += items.Count;
                    // Batches are sent one at a time, each awaited before the next. If a send
                    // throws, the remaining batches are skipped, while batches already sent stay
                    // sent. The catch block then records the failure.
                    var retorno = await EnvioPlrApi<List<PlrApiCargaRetorno>>(items, parametros, operacao);
                    // The text built from the API response is appended to the progress entry for
                    // this batch.
                    var msgRetorno = TrataRetornoApiCarga(retorno);
                    GravarMonitorLogs(new PlrApiMonitorLogModel
                    {
                        TipoLog = "R",//Registro
                        Operacao = operacao,
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Descricao = $"Enviado {count} de {cargaVeiculoV2.Count()} itens. {msgRetorno}"
                    });
                }

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = "R",//Registro
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Fim do Processo."
                });
            }
            catch (Exception e)
            {
                // Uses pFiltro because parametros may never have been assigned. The exception is
                // not rethrown, so the background task ends normally and the "E" entry is the only
                // trace of the failure.
                GravarMonitorLogs(new PlrApiMonitorLogModel()
                {
                    TipoLog = "E",
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Operacao = operacao,
                    Descricao = "Erro no Processo"
                }, excecao: e);
            }

        }



        /// <summary>
        /// Same dispatch flow as the vehicle load, tagged with operation 6, starting
        /// RodarCargaOrdemServicoAsync.
        /// </summary>
        public string DispararProcessoCargaOrdemServico(PlrApiCargaOrdemServicoRequest pFiltro)
        {
            try
            {
                // Runs synchronously, so a pair without the PLR API enabled gets the 412 error
                // before any task starts.
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                {
                    throw new BeltaroException(String.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda), null, 412);
                }


                // The job's Task is not awaited. Its own catch block records any failure under
                // operation 6.
                Task.Run(() => { RodarCargaOrdemServicoAsync(pFiltro); });
                return MENSAGEM_RETORNO_PROCESSO_ASSINCRONO;

            }
            catch (Exception e)
            {

                // Logged under operation 6 to match the service order job's monitor entries, then
                // rethrown to the caller.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = EnumListaProcessos.RenaultPlrApi,
                    Operacao = 6,
                    Descricao = $"Erro no processo de transmissão da Carga de Ordem de Serviço do PLR Api Renault."
                }
                                       , e);

                throw;
            }
        }

        public async Task RodarCargaOrdemServicoAsync(PlrApiCargaOrdemServicoRequest pFiltro)
        {
            // Operation code 6 marks every monitor log entry of the service order run.
            int operacao = 6;

            try
            {
                var parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = "R",//Registro
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Início do Processo"
                });

                var (sql, objetoSql) = MontaSqlCargaOrdemServico(pFiltro);

                var cargaOrdemServico = await DbContext.ObterListaAsync<PlrApiCargaOrdemServicoModel>(sql, objetoSql);
                // No rows means a closing log entry and no API traffic.
                if (cargaOrdemServico == null || cargaOrdemServico.Count <= 0)
                {
                    GravarMonitorLogs(new PlrApiMonitorLogModel
                    {
                        TipoLog = "R",//Registro
                        Operacao = operacao,
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Descricao = $"Fim do Processo. Nenhum item foi encontrado para envio."
                    });
                    return;
                }

                var cargaOrdemServicoV2 = MapPlrApiCargaOrdemServicoEnvio(cargaOrdemServico);

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = "R",//Registro
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Foram encontrados {cargaOrdemServicoV2.Count()} items a serem enviados."
                });

                var batchSize = 200; // Tamanho do batch
                // Same 200-item batching as the vehicle load. For example, 201 orders become two
                // batches of 200 and 1.
                var batches = cargaOrdemServicoV2.Select((value, index) => new { value, index })
                                   .GroupBy(x => x.index / batchSize)
                                   .Select(g => g.Select(x => x.value).ToList()).ToList();

                int count = 0;
                for (int i = 0; i < batches.Count; i++)
                {
                    var items = batches[i];
                    count += items.Count;
                    // Sequential sends: a failure here stops the loop, and the remaining orders
                    // are not sent in this run.
                    var retorno = await EnvioPlrApi<List<PlrApiCargaRetorno>>(items, parametros, operacao);
                    var msgRetorno = TrataRetornoApiCarga(retorno);
                    GravarMonitorLogs(new PlrApiMonitorLogModel
                    {
                        TipoLog = "R",//Registro
                        Operacao = operacao,
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Descricao = $"Enviado {count} de {cargaOrdemServicoV2.Count()} itens. {msgRetorno}"
                    });
                }

                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = "R",//Registro
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = $"Fim do Processo."
                });
            }
            catch (Exception e)
            {
                // Swallows the exception after logging it with the pFiltro values, since
                // parametros may not exist at this point.
                GravarMonitorLogs(new PlrApiMonitorLogModel()
                {
                    TipoLog = "E",
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Operacao = operacao,
                    Descricao = "Erro no Processo"
                }, excecao: e);
            }

        }


        /// <summary>
        /// Same dispatch flow for the credit limit load, tagged with operation 7, starting
        /// RodarCargaLimiteCreditoAsync without awaiting it.
        /// </summary>
        public string DispararProcessoCargaLimiteCredito(PlrApiCargaLimiteCreditoRequest pFiltro)
        {
            try
            {
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                {
                    throw new BeltaroException(String.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda), null, 412);
                }


                Task.Run(() => { RodarCargaLimiteCreditoAsync(pFiltro); });
                return MENSAGEM_RETORNO_PROCESSO_ASSINCRONO;

            }
            catch (Exception e)
            {

                // Uses operation 7 and rethrows, so the caller sees the 412 error or any other
                // failure raised before the task starts.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = EnumListaProcessos.RenaultPlrApi,
                    Operacao = 7,
                    Descricao = $"Erro no processo de transmissão da Carga Limite de Crédito do PLR Api Renault."
                }
                                       , e);

                throw;
            }
        }
	}
}
