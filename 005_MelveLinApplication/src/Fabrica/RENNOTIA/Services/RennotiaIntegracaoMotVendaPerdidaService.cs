/*
 * Downloads Motivo Venda Perdida records for one Empresa/Revenda from a configured endpoint. It
 * drops the records the module rejects, inserts the rest in a single transaction and writes them
 * to a CSV in the entry directory. ImportarMotVendaPerdida uses the URL carried on the request and
 * turns an empty result into an exception. IntegrarMotVendaPerdida resolves the URL through the
 * module and returns the list together with the file path. Unlike the leads flow, the HTTP call is
 * not logged to SisLog, and there is no date-range variant.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.SisLog;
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
    public class RennotiaIntegracaoMotVendaPerdidaService : BaseModulo
    {
        /// <summary>
        /// Written inside the directory returned by ObterDiretorioEntrada for the request's Empresa
        /// and Revenda.
        /// </summary>
        public const string NOME_ARQUIVO = "MotVendaPerdidaImportados.csv";
        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaMotVendaPerdidaModulo rennotiaMotVendaPerdidaModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        /// <summary>
        /// All collaborators share the inherited DbContext, whose transaction SalvarMotVendaPerdida
        /// passes to CriarRegistro.
        /// </summary>
        public RennotiaIntegracaoMotVendaPerdidaService() : base()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            rennotiaMotVendaPerdidaModulo = new RennotiaMotVendaPerdidaModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        public string ImportarMotVendaPerdida(RennotiaParametroAgendamentoMotVendaPerdidaModel request)
        {
            // The generated CSV path is discarded; only the count matters here.
            var rennotiaMotVendaPerdida = IntegrarMotVendaPerdida(request, request.UrlMotVendaPerdida, out string _);
            if (rennotiaMotVendaPerdida == null || rennotiaMotVendaPerdida.Count == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum Motivo Venda Perdida encontrado.");
            }
            // The wording is not pluralised, so a count of 1 and a count of 5 use the same text.
            return $"Encontrado {rennotiaMotVendaPerdida.Count} Motivo Venda Perdida.";
        }

        public List<RennotiaMotVendaPerdidaModel> IntegrarMotVendaPerdida(RennotiaParametroAgendamentoMotVendaPerdidaModel request, out string fullPathArquivoGerado)
        {
            // The module derives the endpoint from the request, unlike ImportarMotVendaPerdida,
            // which reads the URL field directly.
            string urlIntegracao = rennotiaMotVendaPerdidaModulo.ObterUrl(request);
            return IntegrarMotVendaPerdida(request, urlIntegracao, out fullPathArquivoGerado);
        }

        private List<RennotiaMotVendaPerdidaModel> IntegrarMotVendaPerdida(RennotiaParametroAgendamentoMotVendaPerdidaModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            // Given a value up front so the out parameter is set before any step that can throw.
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlIntegracao))
            {
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Motivo Venda Perdida não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            var rennotiaMotVendaPerdida = ObterMotVendaPerdida(urlIntegracao, request);

            //Remover inválidos
            rennotiaMotVendaPerdida?.RemoveAll(item => rennotiaMotVendaPerdidaModulo.RemoverRegistro(item));
            // Persisting runs before the export, so a failed transaction leaves no CSV behind.
            SalvarMotVendaPerdida(request, rennotiaMotVendaPerdida);

            string pathEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(rennotiaMotVendaPerdida, pathEntrada, NOME_ARQUIVO);

            return rennotiaMotVendaPerdida;
        }

        private void SalvarMotVendaPerdida(RennotiaParametroAgendamentoMotVendaPerdidaModel request, List<RennotiaMotVendaPerdidaModel> registros)
        {
            // Nothing to insert means no transaction is opened.
            if (registros == null || registros.Count == 0)
            {
                return;
            }

            var transaction = DbContext.BeginTrasaction();
            try
            {
                // Each record gets the caller's Empresa, Revenda and the current local time just
                // before insertion. All inserts share one transaction.
                registros.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    rennotiaMotVendaPerdidaModulo.CriarRegistro(item, transaction);
                });
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // Any failed insert rolls back the whole batch before the original exception is
                // rethrown.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine($"Erro: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Neither a non-200 response nor a parsing error is logged here; both propagate to the
        /// caller.
        /// </summary>
        private List<RennotiaMotVendaPerdidaModel> ObterMotVendaPerdida(string url, RennotiaParametroAgendamentoMotVendaPerdidaModel model)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

            var client = new RestClient(url);
            // -1 lifts the client-side time limit, so the call waits as long as the endpoint
            // takes.
            client.Timeout = -1;
            var response = client.Execute(request);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // The response body is embedded in the exception message.
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar o Motivo Venda Perdida: {response.Content}");
            }

            var retorno = response.Content;
            var opcoesSerializer = new JsonSerializerOptions()
            {
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
            };
            // Returns null rather than an empty list when the body is JSON null.
            var rennotiaMotVendaPerdidaModel = JsonSerializer.Deserialize<RennotiaMotVendaPerdidaRetorno>(retorno, opcoesSerializer)?.Itens;

            return rennotiaMotVendaPerdidaModel;
        }
    }
}
