/*
 * Reads and refreshes a local recall table for one company and branch. ConsultaRecall only queries
 * what is already stored. AtualizaDadosRecall asks the factory for one day's recalls page by page
 * through ConsultaRecallFabrica and writes each page in its own transaction, so pages committed
 * before a failure stay written. Every factory call is logged through the shared
 * _gerFabricasModulo. The overall outcome goes to SisLog: success as information, failure as an
 * error with the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    /// <summary>
    /// Service tablet da Drabetix para uma empresa e revenda: consulta os recalls gravados em
    /// NIS_RECALL e os atualiza pelo serviço REU001 (Recall Update) da fábrica, com o usuário e a
    /// senha do DDT da revenda (NIS_PARAMETRO).
    /// </summary>
    public class NisServiceTabletModulo : BaseModulo
    {
        private readonly int _empresa;
        private readonly int _revenda;
        /// <summary>
        /// One instance, created with the object, does all the logging for every call.
        /// </summary>
        private readonly GerFabricasModulo _gerFabricasModulo = new GerFabricasModulo();

        public NisServiceTabletModulo(int empresa, int revenda)
        {
            _empresa = empresa;
            _revenda = revenda;
        }

        /// <summary>
        /// Recalls ativos de NIS_RECALL filtrados por chassi, placa e período (ano do recall).
        /// </summary>
        public RetornoConsultaRecallModel ConsultaRecall(ParametrosConsultaRecallModel parametros)
        {
            // A null argument becomes a new, empty model, so the query runs with that model's
            // unset filters instead of failing.
            parametros ??= new ParametrosConsultaRecallModel();

            var lista = new NisRecallModulo(DbContext).ObterListaRecall(true, parametros.DtInicio, parametros.DtFim, parametros.Placa, parametros.Chassi);

            // The message counts the rows; for example, 3 rows give "3 recall(s) encontrado(s).".
            return new RetornoConsultaRecallModel
            {
                ListaRecall = lista,
                Mensagem = lista.Any() ? $"{lista.Count} recall(s) encontrado(s)." : "Nenhum recall encontrado."
            };
        }

        /// <summary>
        /// Busca na fábrica os recalls do dia informado (hoje quando nulo), página a página, e grava
        /// cada um em NIS_RECALL (insere o novo, reativa o existente). Devolve false, com o erro no
        /// SisLog, quando a fábrica recusa a consulta ou a gravação falha.
        /// </summary>
        public bool AtualizaDadosRecall(DateTime? dataArquivo)
        {
            try
            {
                // Missing parameters stop the run before any factory call; the exception is caught
                // below and turned into false.
                var parametros = new NisParametroModulo(DbContext).ObterParametrosDdt(_empresa, _revenda)
                                 ?? throw new BeltaroException($"Não há parâmetros do DDT para a empresa {_empresa} e revenda {_revenda}.", 412);

                // Dropping the time part keeps the factory filter and the recall year on the
                // calendar day.
                var data = (dataArquivo ?? DateTime.Today).Date;
                // One timestamp is shared by every record written in this run.
                var dtaAtualizacao = DateTime.Now;
                var recallModulo = new NisRecallModulo(DbContext);
                var gravados = 0;

                // The loop has no upper bound and ends only on an empty page or an exception. For
                // example, if pages 1 and 2 bring 50 and 12 recalls and page 3 is empty, the loop
                // stops with gravados at 62.
                for (var pagina = 1; ; pagina++)
                {
                    var recalls = ConsultaRecallFabrica(parametros, data, pagina);
                    if (recalls.Count == 0)
                        break;

                    // Each page gets its own transaction, opened only after that page has been
                    // fetched.
                    var transaction = DbContext.BeginTrasaction();
                    try
                    {
                        foreach (var recall in recalls)
                        {
                            // The year strings go through ParaAno, while the recall year passed is
                            // the requested day's year, not a value sent by the factory.
                            recallModulo.BuscaInsereRegistro(recall.DS_MANUFACTURER, recall.CD_CHASSI, recall.CD_PLATE_LICENSE, recall.CD_MODEL,
                                                             recall.CD_MODEL, recall.NM_VERSION, ParaAno(recall.NR_YEAR_FABRICATION), ParaAno(recall.NR_YEAR_MODEL),
                                                             data.Year, recall.CD_PFP_RECALL, recall.DS_PFP_RECALL, recall.TX_BULLETIN_TECHNICAL,
                                                             dtaAtualizacao, transaction);
                            gravados++;
                        }
                        DbContext.CommitTransaction();
                    }
                    catch
                    {
                        // Rollback undoes the partly written page, and rethrowing sends the error
                        // to the outer catch, which logs it and returns false; earlier pages
                        // remain committed.
                        DbContext.RollbackTransaction();
                        throw;
                    }
                }

                // The information entry is written only after the last page, and gravados counts
                // every page.
                SisLogSingleton.GravarLog(_gerFabricasModulo.ParseToSisLogBaseModel(_empresa, _revenda, EnumListaProcessos.IntegracaoDrabetix,
                    (int)EnumListaOperacoesIntegracaoDrabetix.AtualizacaoRecall, $"Atualização de recall de {data:dd/MM/yyyy}: {gravados} registro(s) gravado(s)."), EnumListaSeveridades.Informacao);
                return true;
            }
            catch (Exception ex)
            {
                // Every exception, whether from parameters, the factory or the writes, ends here.
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(_empresa, _revenda, EnumListaProcessos.IntegracaoDrabetix,
                    (int)EnumListaOperacoesIntegracaoDrabetix.AtualizacaoRecall, $"AtualizaDadosRecall - {ex.Message}"), ex);
                return false;
            }
        }

        /// <summary>
        /// Uma página do REU001 para o dia: POST do filtro (país, data inicial e final, página) com
        /// autenticação básica do usuário DDT. Uma página vazia encerra a leitura.
        /// </summary>
        private List<RecallUpdateRecallModel> ConsultaRecallFabrica(ParametrosIntegracaoNisModel parametros, DateTime data, int pagina)
        {
            // Start and end are the same day, so one call covers one day's recalls; chassis and
            // plate are sent empty.
            var corpo = new RecallUpdateRequestBodyModel();
            corpo.REQUEST.FILTER.DT_START = data.ToString("yyyy-MM-dd");
            corpo.REQUEST.FILTER.DT_END = data.ToString("yyyy-MM-dd");
            corpo.REQUEST.FILTER.PAG = pagina.ToString();
            corpo.REQUEST.FILTER.CD_CHASSI = "";
            corpo.REQUEST.FILTER.CD_PLATE_LICENSE = "";

            var json = JsonConvert.SerializeObject(corpo);
            // The Basic credential is the base64 of "usuario:senha" in UTF-8, with the stored
            // password passed through DeCript first.
            var credencial = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(parametros.Usuario + ":" + BeltaroUtilsComponentes.DeCript(parametros.Senha)));

            var client = new RestClient(parametros.UrlRecallUpdate);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Authorization", "Basic " + credencial);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            var response = client.Execute(request);

            // Each response is logged before its status is checked, so failed calls are recorded
            // too.
            _gerFabricasModulo.RegistrarLog(new MelveLin.DTO.Models.Fabrica.Drabetix.GerFabricaModel
            {
                Empresa = _empresa,
                Revenda = _revenda,
                EndPoint = parametros.UrlRecallUpdate,
                JsonBody = json,
                Response = response,
                SisLogModel = _gerFabricasModulo.ParseToSisLogBaseModel(_empresa, _revenda, EnumListaProcessos.IntegracaoDrabetix,
                    (int)EnumListaOperacoesIntegracaoDrabetix.AtualizacaoRecall, $"Recall Update - página {pagina}")
            });

            // An unsuccessful HTTP response becomes an exception carrying the status code and the
            // error text or the status description.
            if (!response.IsSuccessful)
                throw new BeltaroException($"Recall Update: a fábrica respondeu {(int)response.StatusCode} - {response.ErrorMessage ?? response.StatusDescription}.", 412);

            // Even a successful HTTP response can carry an error object, which is turned into an
            // exception here.
            var retorno = JsonConvert.DeserializeObject<RecallUpdateModel>(response.Content ?? "");
            if (retorno?.error != null)
                throw new BeltaroException($"Recall Update: {retorno.error.code} - {retorno.error.message}", 412);

            // A missing level at any depth gives an empty list, which the caller treats as the
            // last page.
            return retorno?.RESPONSE?.HEADER?.LIST_RECALL?.RECALL ?? new List<RecallUpdateRecallModel>();
        }

        private static int ParaAno(string valor)
        {
            // An empty or non-numeric year becomes 0 rather than stopping the page.
            return int.TryParse(valor, out var ano) ? ano : 0;
        }
    }
}
