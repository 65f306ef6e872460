/*
 * Pulls leads for one Empresa/Revenda from a configured HTTP endpoint, filters them, stores them
 * and writes them to a CSV in the entry directory. Import (Operacao 1) and recovery (Operacao 2)
 * share one pipeline. Recovery adds a date range to the URL and updates rows instead of inserting
 * them. Both flows go through ObterLeads for the authorized GET, JSON parsing and SisLog logging.
 * They then filter, persist in one transaction and export, in that order, so the CSV is written
 * only after the commit succeeds. The public string methods turn an empty result into a
 * BeltaroParametrosRequestInvalidos.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Request;
using MelveLin.SisLog.Modulo;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    public class RennotiaIntegracaoLeadsService : BaseModulo
    {
        /// <summary>
        /// File names inside the directory from ObterDiretorioEntrada; import and recovery write to
        /// separate files.
        /// </summary>
        public const string NOME_ARQUIVO_LEADS = "LeadsImportados.csv";
        public const string NOME_ARQUIVO_RECUPERACAO_LEADS = "LeadsRecuperados.csv";
        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaLeadsEntradaModulo leadsEntradaModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        /// <summary>
        /// The three collaborators are built on the DbContext inherited from BaseModulo, the same
        /// context whose transactions SalvarLeads and AlterarLeads open and hand to their create
        /// and update calls.
        /// </summary>
        public RennotiaIntegracaoLeadsService() : base()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            leadsEntradaModulo = new RennotiaLeadsEntradaModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        /// <summary>
        /// Uses the URL carried on the request instead of resolving it through ObterUrlLeads, and
        /// discards the CSV path. A null or empty list throws. Otherwise the text is pluralised,
        /// e.g. 1 gives "Encontrado 1 Lead." and 3 gives "Encontrado 3 Leads.".
        /// </summary>
        public string ImportarLeads(RennotiaParametroAgendamentoLeadsModel request)
        {
            var leads = IntegrarLeads(request, request.UrlLeads, out string _);
            if (leads == null || leads.Count == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum Lead encontrado.");
            }
            return $"Encontrado {leads.Count} Lead{(leads.Count > 1 ? "s" : "")}.";
        }

        /// <summary>
        /// Resolves the endpoint through leadsEntradaModulo and also returns the generated CSV
        /// path. Unlike ImportarLeads, it passes a null or empty list back without throwing.
        /// </summary>
        public List<RennotiaLeadsEntradaModel> IntegrarLeads(RennotiaParametroAgendamentoLeadsModel request, out string fullPathArquivoGerado)
        {
            string urlLeads = leadsEntradaModulo.ObterUrlLeads(request);
            return IntegrarLeads(request, urlLeads, out fullPathArquivoGerado);
        }

        private List<RennotiaLeadsEntradaModel> IntegrarLeads(RennotiaParametroAgendamentoLeadsModel request, string urlLeads, out string fullPathArquivoGerado)
        {
            // Assigned first so the out parameter has a value before any step that can throw.
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlLeads))
            {
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Leads não definido. Acesse Fábrica RENNOTIA => Parâmetros => Leads API: URL para Endpoint de Leads");
            }

            // Operacao 1 makes ObterLeads call the URL unchanged, with no date query string, and
            // is also the operation recorded in the log.
            var requestObterLeads = new RennotiaParametroObterLeadsModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Operacao = 1
            };
            var leads = ObterLeads(urlLeads, requestObterLeads);

            //Remover leads inválidos
            leads?.RemoveAll(item => leadsEntradaModulo.RemoverLead(item, false));

            // Saving precedes the CSV export, so an exception in the transaction stops the file
            // from being written.
            SalvarLeads(request, leads);

            string pathEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(leads, pathEntrada, NOME_ARQUIVO_LEADS);

            return leads;
        }

        private void SalvarLeads(RennotiaParametroAgendamentoLeadsModel request, List<RennotiaLeadsEntradaModel> leads)
        {
            // Null or empty input returns without opening a transaction.
            if (leads == null || leads.Count == 0)
            {
                return;
            }

            var transaction = DbContext.BeginTrasaction();
            try
            {
                // Each lead is stamped with the caller's Empresa and Revenda, situação 'A' and the
                // current local time just before insertion. These changes stay on the in-memory
                // objects even if the batch is later rolled back.
                leads.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.SituacaoLead = 'A'; //A-tivo
                    item.DataImportacao = DateTime.Now;
                    leadsEntradaModulo.CriarLead(item, transaction);
                });
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // A failing insert undoes every earlier insert of the batch. throw; then rethrows
                // the same exception with its original stack trace.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine($"Erro: {ex.Message}");
                throw;
            }
        }

        private List<RennotiaLeadsEntradaModel> ObterLeads(string url, RennotiaParametroObterLeadsModel model)
        {
            var leadsModels = new List<RennotiaLeadsEntradaModel>();
            try
            {
                // Only recovery requests get a date range. A missing start becomes
                // 1900-01-01T00:00:00 and a missing end becomes DateTime.MaxValue,
                // 9999-12-31T23:59:59, so an open side means unbounded. The literal T separates
                // date and time in the query value.
                if (model.Operacao == 2)
                {
                    var dataIni = model.DataILeads != null ? model.DataILeads.Value.ToString("yyyy-MM-ddTHH:mm:ss") : new DateTime(1900, 01, 01, 0, 0, 0, DateTimeKind.Local).ToString("yyyy-MM-ddTHH:mm:ss");
                    var dataFim = model.DataFLeads != null ? model.DataFLeads.Value.ToString("yyyy-MM-ddTHH:mm:ss") : DateTime.MaxValue.ToString("yyyy-MM-ddTHH:mm:ss");
                    url = $"{url}?startDate={dataIni}&endDate={dataFim}";
                }

                // The authorized request comes from the CRM service for the same Empresa and
                // Revenda.
                var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

                var client = new RestClient(url);
                // -1 removes the client-side time limit, so a stalled endpoint keeps this call
                // waiting.
                client.Timeout = -1;
                var response = client.Execute(request);

                // Any status other than 200 is thrown inside the try, so it is logged through the
                // exception branch with the response body in its message.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new BeltaroParametrosRequestInvalidos($"Falha ao importar Leads: {response.Content}");
                }

                var retorno = response.Content;
                var opcoesSerializer = new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                };
                // System.Text.Json matches property names case-sensitively by default. A JSON null
                // body yields null here through the ?. operator rather than an empty list.
                leadsModels = JsonSerializer.Deserialize<LeadsRetorno>(retorno, opcoesSerializer)?.Leads;

                // Success is logged only after parsing, so a body that fails to deserialize is
                // logged as an error instead.
                CriarLog(url, model, response, null);
            }
            catch (Exception ex)
            {
                CriarLog(url, model, null, ex);
                throw;
            }
            return leadsModels;
        }

        public string RecuperarLeads(RennotiaParametroRecuperacaoLeadsModel request)
        {
            // At least one bound is required. If only one is given, the lifted comparison with
            // null is false, so the order check passes and ObterLeads fills the open side.
            if (request.DataILeads == null && request.DataFLeads == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Informe o Período.");
            }
            // Only calendar days are compared, so an end earlier in the day than the start, on the
            // same day, is accepted.
            if (request.DataFLeads?.Date < request.DataILeads?.Date)
            {
                throw new BeltaroParametrosRequestInvalidos("Período final não pode ser menor que inicial.");
            }

            // Like ImportarLeads, this uses the URL on the request and discards the CSV path.
            var leads = RecuperarLeads(request, request.UrlRecuperacaoLeads, out string _);
            if (leads == null || leads.Count == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum Lead encontrado.");
            }
            return $"Encontrado {leads.Count} Lead{(leads.Count > 1 ? "s" : "")}.";
        }

        private List<RennotiaLeadsEntradaModel> RecuperarLeads(RennotiaParametroRecuperacaoLeadsModel request, string urlRecuperacaoLeads, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlRecuperacaoLeads))
            {
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Leads não definido. Acesse Fábrica RENNOTIA => Parâmetros => Leads API: URL para Endpoint de Recuperação de Leads");
            }

            // Operacao 2 with the caller's bounds makes ObterLeads append startDate and endDate to
            // the URL.
            var requestObterLeads = new RennotiaParametroObterLeadsModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Operacao = 2,
                DataILeads = request.DataILeads,
                DataFLeads = request.DataFLeads,
            };
            var leads = ObterLeads(urlRecuperacaoLeads, requestObterLeads);

            //Remover leads inválidos
            leads?.RemoveAll(item => !leadsEntradaModulo.RemoverLead(item, true));

            // Rows are updated rather than inserted, with the same save-before-export order as the
            // import.
            AlterarLeads(request, leads);

            string pathEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(leads, pathEntrada, NOME_ARQUIVO_RECUPERACAO_LEADS);

            return leads;
        }

        private void AlterarLeads(RennotiaParametroRecuperacaoLeadsModel request, List<RennotiaLeadsEntradaModel> leads)
        {
            if (leads == null || leads.Count == 0)
            {
                return;
            }

            // Same all-or-nothing batch as SalvarLeads, but through AlterarLead, resetting each
            // lead to situação 'A' with a new import time.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                leads.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.SituacaoLead = 'A'; //A-tivo
                    item.DataImportacao = DateTime.Now;
                    leadsEntradaModulo.AlterarLead(item, transaction);
                });
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine($"Erro: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Writes one SisLog entry per endpoint call under the RENNOTIA leads process, tagged with
        /// the request's Operacao. On success it records the GET, status code, URL and response at
        /// informative severity. Otherwise it records only the exception, since response is null on
        /// that path.
        /// </summary>
        private void CriarLog(string url, RennotiaParametroObterLeadsModel request, IRestResponse response, Exception exception)
        {
            var sisLog = new DTO.Models.SisLog.SisLogModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Processo = DTO.Models.SisLog.EnumListaProcessos.INTEGRACAO_FABRICA_RENNOTIA_LEADS,
                Operacao = request.Operacao,
                Descricao = exception == null ? "Sucesso" : "Erro"
            };

            if (exception == null)
            {
                SisLogSingleton.GravarLogRequisicaoAsync(sisLog, RestSharp.Method.GET, null, (int)response.StatusCode, url, null, response, DTO.Models.SisLog.EnumListaSeveridades.INFORMATIVO);
                return;
            }
            SisLogSingleton.GravarLogExcecaoAsync(sisLog, exception, null);
        }
    }
}
