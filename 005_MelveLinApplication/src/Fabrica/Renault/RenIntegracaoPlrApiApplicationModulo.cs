/*
 * Starts three background transmissions of Renault PLR API loads: the initial load, the analysis
 * load and the notes load. Each Disparar method checks UtilizaPlrApi for the company and dealer
 * and starts the matching Rodar method with Task.Run without waiting for it, then returns a fixed
 * message at once. Each Rodar method loads the API parameters, builds and runs a SQL query, maps
 * the rows and sends them through EnvioPlrApi, writing progress through GravarMonitorLogs.
 * Operation codes 2, 3 and 4 tie each load's SisLog entry to its monitor log entries. Errors in a
 * Rodar method are logged and not rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using SisLogModel = MelveLin.DTO.Models.SisLog;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Format text for the disabled-integration error: {0} takes the Empresa and {1} takes the
        /// Revenda from the request.
        /// </summary>
        private const string PARAMETRO_PLR_API = "Favor verificar os dados de comunicação para Empresa [{0}] e Revenda [{1}]. \nEm Fábrica > Parâmetros, aba 'PLR API Muvstok.'";
        /// <summary>
        /// Returned as soon as the background task has been started, so it reports that the run has
        /// started, not how it ended.
        /// </summary>
        private const string MENSAGEM_RETORNO_PROCESSO_ASSINCRONO = "O processamento foi iniciado e está em execução. Para acompanhar o progresso acesse a página de log. Em MelveLin > Configuração > Consulta Log Web";

        /// <summary>
        /// Used only by the analysis dispatch in this file, to call BloqueiaRelPecas before the
        /// background run starts.
        /// </summary>
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo;
        /// <summary>
        /// Provides the UtilizaPlrApi check that every Disparar method runs before starting any
        /// work.
        /// </summary>
        private readonly RenParametroModulo renParametroModulo;
        private readonly RenLimiteCreditoModulo renLimiteCreditoModulo;
        private readonly PecPedidoModulo pecPedidoModulo;
        private readonly PecPrecoCustoModulo pecPrecoCustoModulo;
        private readonly MovimentaItemModulo movimentaItemModulo;
        private readonly FuncoesGeraisOficinaModulo moduloFuncoesGeraisOficina;
        private readonly CacContatoModulo cacContatoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;

        /// <summary>
        /// Dispara o processo resposável pela transmissão da Carga Inicial
        /// </summary>
        public string DispararProcessoCargaInicial(PlrApiCargaInicialRequest pFiltro)
        {
            try
            {
                // Gate: when the PLR API is not enabled for this company and dealer, nothing is
                // started and the caller gets a BeltaroException with code 412.
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                {
                    throw new BeltaroException(string.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda), null, 412);
                }

                // The initial load runs in the background; errors after this point are written to the monitor log
                // by RodarCargaInicialAsync itself.
                Task.Run(() => this.RodarCargaInicialAsync(pFiltro));

                // Reached right after Task.Run, so the caller never waits for the SQL query or the
                // API call.
                return MENSAGEM_RETORNO_PROCESSO_ASSINCRONO;
            }
            catch (Exception e)
            {
                // Only failures before the background start reach this block. The entry is tagged
                // with operation 2, the same code RodarCargaInicialAsync uses in the monitor log,
                // and the exception is then rethrown to the caller.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogModel.SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = SisLogModel.EnumListaProcessos.RenaultPlrApi,
                    Operacao = 2,
                    Descricao = "Erro no processo de transmissão da Carga Inicial do PLR Api Renault.",
                }, e);

                // A bare throw keeps the original stack trace of the BeltaroException or of any
                // other failure.
                throw;
            }
        }

        /// <summary>
        /// Runs the initial load; DispararProcessoCargaInicial checks UtilizaPlrApi and starts it in the background.
        /// </summary>
        public async Task RodarCargaInicialAsync(PlrApiCargaInicialRequest pFiltro)
        {
            // Code 2 marks every monitor log line written by this run, including the error line in
            // the catch.
            int operacao = 2;

            try
            {
                // Runs inside the try block so that a failure loading the parameters still ends up
                // in the monitor log through the catch.
                RenParametroModel parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);

                //Log de inicio
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = "Início do Processo" }, false);

                //montar sql.
                (string, ExpandoObject) montarSql = MontaSqlCargaInicial(pFiltro);
                // Item1 is the SQL text and Item2 holds its named parameters, both built from the
                // request filter.
                string prSql = montarSql.Item1;
                ExpandoObject parametrosSql = montarSql.Item2;

                //executar sql
                List<PlrApiCargaInicialModel> lstCargaInicial = await base.DbContext.ObterListaAsync<PlrApiCargaInicialModel>(prSql, parametrosSql);

                //se não retornar nenhum registro fazer log e sair da execução
                if (lstCargaInicial == null || lstCargaInicial.Count <= 0)
                {
                    // A null or empty result ends the run with a single closing log line, and the
                    // API is not called.
                    GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Fim do Processo. Nenhum item foi encontrado para envio." }, false);
                    return;
                }

                // Sequential record Id, starting at 1, so the rows get "1", "2", "3" in query
                // order.
                long cont = 1;
                List<PlrApiCargaInicialEnvio> lstItemEnvio = new List<PlrApiCargaInicialEnvio>();
                foreach (var item in lstCargaInicial)
                {
                    // Each record carries exactly one year entry: AnoReferenciaDemanda from the
                    // request, with the twelve monthly quantities read from the query row.
                    List<PlrApiCargaInicialEnvioAnos> itemAnos = new List<PlrApiCargaInicialEnvioAnos>();
                    PlrApiCargaInicialEnvioAnos itemAno = new PlrApiCargaInicialEnvioAnos()
                    {
                        Ano = pFiltro.AnoReferenciaDemanda,
                        QtdeJaneiro = item.QtdeJaneiro,
                        QtdeFevereiro = item.QtdeFevereiro,
                        QtdeMarco = item.QtdeMarco,
                        QtdeAbril = item.QtdeAbril,
                        QtdeMaio = item.QtdeMaio,
                        QtdeJunho = item.QtdeJunho,
                        QtdeJulho = item.QtdeJulho,
                        QtdeAgosto = item.QtdeAgosto,
                        QtdeSetembro = item.QtdeSetembro,
                        QtdeOutubro = item.QtdeOutubro,
                        QtdeNovembro = item.QtdeNovembro,
                        QtdeDezembro = item.QtdeDezembro,
                    };
                    itemAnos.Add(itemAno);

                    // A blank or whitespace-only DescricaoFabricante is sent as "Não informado".
                    // The other fields are copied from the row unchanged.
                    PlrApiCargaInicialEnvio itemEnvio = new PlrApiCargaInicialEnvio
                    {
                        Id = (cont++).ToString(),
                        ConcessionariaId = item.ConcessionariaId,
                        FilialId = item.FilialId,
                        FabricanteId = item.FabricanteId,
                        DescricaoFabricante = string.IsNullOrWhiteSpace(item.DescricaoFabricante) ? "Não informado" : item.DescricaoFabricante,
                        Sku = item.Sku,
                        DescricaoProduto = item.DescricaoProduto,
                        DescricaoLinha = item.DescricaoLinha,
                        AbreviacaoLinha = item.AbreviacaoLinha,
                        DescricaoSubLinha = item.DescricaoSubLinha,
                        Anos = itemAnos
                    };
                    lstItemEnvio.Add(itemEnvio);
                }

                //Log de qtde de itens a serem enviados
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Foram encontrados {lstItemEnvio.Count} items a serem enviados." }, false);

                // The initial load sends the whole list in one call, while the analysis and notes
                // loads split their items into batches.
                List<PlrApiCargaRetorno> lstRetorno = await this.EnvioPlrApi<List<PlrApiCargaRetorno>>(lstItemEnvio, parametros, operacao);
                // Turns the per-item statuses into one summary sentence, which is appended to the
                // closing log line.
                string retorno = TrataRetornoApiCarga(lstRetorno);

                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Fim do Processo. " + retorno }, false);

            }
            catch (Exception e)
            {
                // The log uses Empresa and Revenda from pFiltro because parametros may never have
                // been assigned. The exception is passed to the log and not rethrown, so the
                // background task itself always completes normally.
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "E", Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, Operacao = operacao, Descricao = $"Erro no Processo" }, false, "", e);
            }
        }

        /// <summary>
        /// Dispara o processo resposável pela transmissão da Carga Análise
        /// </summary>
        public string DispararProcessoCargaAnalise(PlrApiCargaAnaliseRequest pFiltro)
        {
            try
            {
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                {
                    throw new BeltaroException(string.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda), null, 412);
                }

                // Runs synchronously, before the background start. If DataBaseCalculoDemanda is
                // null, .Value throws InvalidOperationException, which the catch logs and
                // rethrows, so no run is started.
                this.pecItemEstoqueModulo.BloqueiaRelPecas(pFiltro.Empresa, pFiltro.DataBaseCalculoDemanda.Value, pFiltro.EmpresaRevendaSelecionados);

                // The caller gets its message right away, while the analysis load keeps running in
                // the background.
                Task.Run(() =>
                    this.RodarCargaAnaliseAsync(pFiltro)
                 );

                return MENSAGEM_RETORNO_PROCESSO_ASSINCRONO;
            }
            catch (Exception e)
            {
                // Tagged with operation 3, which matches the code RodarCargaAnaliseAsync writes to
                // the monitor log.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogModel.SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = SisLogModel.EnumListaProcessos.RenaultPlrApi,
                    Operacao = 3,
                    Descricao = "Erro no processo de transmissão da Carga Análise do PLR Api Renault.",
                }, e);

                throw;
            }
        }

        /// <summary>
        /// Runs the analysis load with operation code 3. DispararProcessoCargaAnalise checks
        /// UtilizaPlrApi and calls BloqueiaRelPecas before starting this method.
        /// </summary>
        public async Task RodarCargaAnaliseAsync(PlrApiCargaAnaliseRequest pFiltro)
        {
            int operacao = 3;

            try
            {
                RenParametroModel parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);

                //Log de inicio
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = "Início do Processo" }, false);

                //montar sql.
                (string, ExpandoObject) montarSql = MontaSqlCargaAnalise(pFiltro);
                string prSql = montarSql.Item1;
                ExpandoObject parametrosSql = montarSql.Item2;

                //executar sql
                List<PlrApiCargaAnaliseModel> lstCargaAnalise = await base.DbContext.ObterListaAsync<PlrApiCargaAnaliseModel>(prSql, parametrosSql);

                //se não retornar nenhum registro fazer log e sair da execução
                if (lstCargaAnalise == null || lstCargaAnalise.Count <= 0)
                {
                    GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Fim do Processo. Nenhum item foi encontrado para envio." }, false);
                    return;
                }

                // The request filter is passed along with the rows, so the mapping can use the
                // filter values as well as the query data.
                IEnumerable<PlrApiCargaAnaliseEnvio> cargaAnalise = MapPlrApiCargaAnaliseEnvio(lstCargaAnalise, pFiltro);

                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Foram encontrados {cargaAnalise.Count()} items a serem enviados." }, false);

                // Splits the items by position. For example, 1,234 items give groups for indices
                // 0–499, 500–999 and 1000–1233, so the batches hold 500, 500 and 234 items.
                const int batchSize = 500;
                var batches = cargaAnalise
                    .Select((value, index) => new { value, index })
                    .GroupBy(x => x.index / batchSize)
                    .Select(g => g.Select(x => x.value).ToList())
                    .ToList();

                // Running total of items already handed to the API, used in the progress lines:
                // "Enviado 500 de 1234", then 1000, then 1234.
                int count = 0;
                for (int i = 0; i < batches.Count; i++)
                {
                    var item = batches[i];
                    count += item.Count;
                    // Batches are sent one after another, each awaited before the next. An
                    // exception stops the remaining batches and jumps to the catch, while the
                    // progress lines for earlier batches are already written.
                    List<PlrApiCargaRetorno> lstRetorno = await this.EnvioPlrApi<List<PlrApiCargaRetorno>>(item, parametros, operacao);

                    // Summarizes the statuses of this batch only, so each progress line shows its
                    // own batch result.
                    string txtRetorno = TrataRetornoApiCarga(lstRetorno);

                    GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Enviado {count} de {cargaAnalise.Count()} itens. {txtRetorno}" }, false);
                }

                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Fim do Processo." }, false);
            }
            catch (Exception e)
            {
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "E", Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, Operacao = operacao, Descricao = $"Erro no Processo" }, false, "", e);
            }
        }

        /// <summary>
        /// Tratar o retorno da transmissão
        /// </summary>
        private string TrataRetornoApiCarga(List<PlrApiCargaRetorno> responseApi)
        {
            // Status is trimmed and upper-cased before the compare. Any item whose status is not
            // "OK" gives the "ressalvas" result, even if the rest succeeded. For example, "ok "
            // and "ERRO" together give "ressalvas".
            if (responseApi.FindAll(r => r.Status.Trim().ToUpper() != "OK").Count > 0)
            {
                return "Processo realizado com ressalvas";
            }
            else if (responseApi.FindAll(r => r.Status.Trim().ToUpper() == "OK").Count > 0)
            {
                // Reached only when the list has items and all of them have status "OK".
                return "Processo realizado com sucesso";
            }
            else
            {
                // Reached only when the response list is empty.
                return "Houve um problema ao tratar retorno da api.";
            }
        }

        /// <summary>
        /// Dispara o processo responsável pela transmissão da Carga notas PLR API Renault
        /// </summary>
        public string DispararProcessoCargaNotas(PlrApiCargaNotasRequest pFiltro)
        {
            try
            {
                // Same gate as the other loads. A disabled integration raises code 412 and starts
                // nothing.
                if (!renParametroModulo.UtilizaPlrApi(pFiltro.Empresa, pFiltro.Revenda))
                {
                    throw new BeltaroException(string.Format(PARAMETRO_PLR_API, pFiltro.Empresa, pFiltro.Revenda), null, 412);
                }

                Task.Run(() =>
                    this.RodarCargaNotasAsync(pFiltro)
                 );

                return MENSAGEM_RETORNO_PROCESSO_ASSINCRONO;
            }
            catch (Exception e)
            {
                // Tagged with operation 4, which matches the code RodarCargaNotasAsync writes to
                // the monitor log.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogModel.SisLogBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Processo = SisLogModel.EnumListaProcessos.RenaultPlrApi,
                    Operacao = 4,
                    Descricao = "Erro no processo de transmissão da Carga Notas do PLR Api Renault.",
                }, e);

                throw;
            }
        }

        /// <summary>
        /// Runs the notes load with operation code 4. DispararProcessoCargaNotas checks
        /// UtilizaPlrApi before starting this method in the background.
        /// </summary>
        public async Task RodarCargaNotasAsync(PlrApiCargaNotasRequest pFiltro)
        {
            int operacao = 4;

            try
            {
                RenParametroModel parametros = RetornaPlrApiParametros(pFiltro.Empresa, pFiltro.Revenda);

                //Log de inicio
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = "Início do Processo" }, false);

                // Written before the query runs, so a slow query shows up in the log as the gap
                // between this line and the item count line.
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = "Consultado no banco items a serem enviados." }, false);

                //montar sql.
                (string, ExpandoObject) montarSql = MontaSqlCargaNotas(pFiltro);
                string prSql = montarSql.Item1;
                ExpandoObject parametrosSql = montarSql.Item2;

                //executar sql
                List<PlrApiCargaNotasModel> lstCargaNotas = await base.DbContext.ObterListaAsync<PlrApiCargaNotasModel>(prSql, parametrosSql);

                //se não retornar nenhum registro fazer log e sair da execução
                if (lstCargaNotas == null || lstCargaNotas.Count <= 0)
                {
                    GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Fim do Processo. Nenhum item foi encontrado para envio." }, false);
                    return;
                }

                // Only the query rows are passed to the mapping here, unlike the analysis load,
                // which also passes the filter.
                IEnumerable<PlrApiCargaNotasEnvio> cargaNotas = MapPlrApiCargaNotasEnvio(lstCargaNotas);

                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Foram encontrados {cargaNotas.Count()} items a serem enviados." }, false);

                // Notes go in smaller batches than the analysis load. For example, 450 notes are
                // sent as 200, 200 and 50.
                const int batchSize = 200;
                var batches = cargaNotas
                    .Select((value, index) => new { value, index })
                    .GroupBy(x => x.index / batchSize)
                    .Select(g => g.Select(x => x.value).ToList())
                    .ToList();

                int count = 0;
                for (int i = 0; i < batches.Count; i++)
                {
                    var item = batches[i];
                    count += item.Count;
                    // The PlrApiCargaNotasRetorno response is not kept, so the progress lines give
                    // counts only and no status summary like the analysis load has.
                    await this.EnvioPlrApi<PlrApiCargaNotasRetorno>(item, parametros, operacao);
                    GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Enviado {count} de {cargaNotas.Count()} itens." }, false);
                }

                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "R", Operacao = operacao, Empresa = parametros.Empresa, Revenda = parametros.Revenda, Descricao = $"Fim do Processo." }, false);
            }
            catch (Exception e)
            {
                // Same handling as the other loads: the error is logged with operation 4 and the
                // request's Empresa and Revenda, and it is not rethrown.
                GravarMonitorLogs(new PlrApiMonitorLogModel { TipoLog = "E", Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, Operacao = operacao, Descricao = $"Erro no Processo" }, false, "", e);
            }
        }
    }
}
