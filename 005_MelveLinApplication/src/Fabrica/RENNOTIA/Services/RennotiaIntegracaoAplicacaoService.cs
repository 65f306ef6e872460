/*
 * Fetches sales-profile application records from the CRM using a token-bearing GET request and
 * keeps only those RemoverRegistro does not flag. The survivors are inserted in one transaction,
 * stamped with the requesting company, dealer and import time, then exported as a CSV to the
 * dealer's input directory. ImportarAplicacao takes the URL from the request and the public
 * IntegrarAplicacao asks RennotiaAplicacaoModulo for it. Both end in the private
 * IntegrarAplicacao, which runs fetch, filter, save and export in that order.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using MelveLin.Application.Geral;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    /// <summary>
    /// Importa do CRM as Aplicações (segmentos de perfil de vendas) ainda não gravadas, como a
    /// importação de Implementos, e deixa a lista importada num CSV no diretório de entrada.
    /// </summary>
    public class RennotiaIntegracaoAplicacaoService : BaseModulo
    {
        public const string NOME_ARQUIVO = "AplicacaoImportados.csv";

        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaAplicacaoModulo rennotiaAplicacaoModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        /// <summary>
        /// Passing DbContext to every collaborator keeps the record inserts on the same context as
        /// the transaction in SalvarAplicacao.
        /// </summary>
        public RennotiaIntegracaoAplicacaoService()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            rennotiaAplicacaoModulo = new RennotiaAplicacaoModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        public string ImportarAplicacao(RennotiaParametroAgendamentoAplicacaoModel request)
        {
            // Because already-stored records are removed before counting, a CRM answer made only
            // of known records still throws "Nenhuma Aplicação encontrada.".
            var registros = IntegrarAplicacao(request, request.UrlAplicacao, out _);
            if (registros == null || registros.Count == 0)
                throw new BeltaroParametrosRequestInvalidos("Nenhuma Aplicação encontrada.");
            return $"Encontrado {registros.Count} Aplicação.";
        }

        public List<RennotiaAplicacaoModel> IntegrarAplicacao(RennotiaParametroAgendamentoAplicacaoModel request, out string fullPathArquivoGerado)
        {
            // A blank URL from ObterUrl is caught by the private overload before the token or data
            // request is sent.
            var url = rennotiaAplicacaoModulo.ObterUrl(request);
            return IntegrarAplicacao(request, url, out fullPathArquivoGerado);
        }

        private List<RennotiaAplicacaoModel> IntegrarAplicacao(RennotiaParametroAgendamentoAplicacaoModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            // Set immediately because C# requires the out parameter to be assigned before a normal
            // return.
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlIntegracao))
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Aplicação não definido. Acesse Fábrica RENNOTIA => Parâmetros.");

            var registros = ObterAplicacao(urlIntegracao, request);

            // Records flagged by RemoverRegistro are dropped here, so they are neither inserted
            // nor written to the CSV. A null list skips the filter through ?..
            registros?.RemoveAll(item => rennotiaAplicacaoModulo.RemoverRegistro(item));
            SalvarAplicacao(request, registros);

            var dirEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            // Runs even when nothing new was saved, and the file path is passed back through the
            // out parameter.
            fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, dirEntrada, NOME_ARQUIVO);

            return registros;
        }

        private void SalvarAplicacao(RennotiaParametroAgendamentoAplicacaoModel request, List<RennotiaAplicacaoModel> registros)
        {
            // Empty or null input opens no transaction.
            if (registros == null || registros.Count == 0)
                return;

            var transaction = DbContext.BeginTrasaction();
            try
            {
                registros.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    // Each record reads DateTime.Now separately, so timestamps within one batch
                    // may differ slightly.
                    item.DataImportacao = DateTime.Now;
                    rennotiaAplicacaoModulo.CriarRegistro(item, transaction);
                });

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // Any failed insert rolls back the whole batch before the exception is rethrown
                // unchanged.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + ex.Message);
                throw;
            }
        }

        private List<RennotiaAplicacaoModel> ObterAplicacao(string url, RennotiaParametroAgendamentoAplicacaoModel model)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var client = new RestClient(url);
            // A timeout of -1 removes the client-side timeout, so a slow CRM blocks the call until
            // it answers.
            client.Timeout = -1;
            IRestResponse response = client.Execute(request);
            // Success means exactly 200. Other statuses throw, and the CRM's response body is
            // included in the message.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos("Falha ao importar a Aplicação: " + response.Content);

            var json = response.Content;
            var options = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var item = JsonSerializer.Deserialize<RennotiaAplicacaoRetorno>(json, options);
            // Itens is returned as is. A null result object yields null, which every caller treats
            // as no records.
            return item?.Itens;
        }
    }
}
