/*
 * Imports segment-of-market records from a configured HTTP endpoint, keeps only the ones the
 * module does not filter out, stores them in one database transaction stamped with company, dealer
 * and import time, and writes them to a CSV file in the company's input directory. There are two
 * entry points, ImportarSegMercado and the public IntegrarSegMercado. Both funnel into the private
 * IntegrarSegMercado, which always runs in the same order: fetch through ObterSegMercado, filter,
 * save through SalvarSegMercado, then export. The three collaborators are created on the DbContext
 * inherited from BaseModulo, so saves share its transaction methods.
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

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    public class RennotiaIntegracaoSegMercadoService : BaseModulo
    {
        /// <summary>
        /// File name used for the CSV export, written into the directory returned by
        /// ObterDiretorioEntrada.
        /// </summary>
        public const string NOME_ARQUIVO = "SegMercadoImportados.csv";

        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaSegMercadoModulo rennotiaSegMercadoModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        public RennotiaIntegracaoSegMercadoService()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            rennotiaSegMercadoModulo = new RennotiaSegMercadoModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        /// <summary>
        /// Uses the URL carried on the request itself rather than the one the module resolves, and
        /// discards the CSV path. It returns a count message, e.g. 4 kept records gives "Encontrado
        /// 4 Segmento de Mercado.".
        /// </summary>
        public string ImportarSegMercado(RennotiaParametroAgendamentoSegMercadoModel request)
        {
            var registros = IntegrarSegMercado(request, request.UrlSegMercado, out string _);

            // The check runs after saving and exporting, so an empty result raises an error even
            // though the export step has already run.
            if (registros is null || registros.Count == 0)
                throw new BeltaroParametrosRequestInvalidos("Nenhum Segmento de Mercado encontrado.");

            return $"Encontrado {registros.Count} Segmento de Mercado.";
        }

        /// <summary>
        /// Resolves the URL through the module and returns both the kept records and the generated
        /// CSV path to the caller.
        /// </summary>
        public List<RennotiaSegMercadoModel> IntegrarSegMercado(RennotiaParametroAgendamentoSegMercadoModel request, out string fullPathArquivoGerado)
        {
            var urlIntegracao = rennotiaSegMercadoModulo.ObterUrl(request);
            return IntegrarSegMercado(request, urlIntegracao, out fullPathArquivoGerado);
        }

        private List<RennotiaSegMercadoModel> IntegrarSegMercado(RennotiaParametroAgendamentoSegMercadoModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;

            if (string.IsNullOrWhiteSpace(urlIntegracao))
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Segmento de Mercado não definido. Acesse Fábrica RENNOTIA => Parâmetros.");

            var registros = ObterSegMercado(urlIntegracao, request);
            // RemoveAll drops every item for which RemoverRegistro returns true, so those items
            // are neither saved, exported nor counted; the null-conditional skips this when the
            // endpoint returned no list.
            registros?.RemoveAll(item => rennotiaSegMercadoModulo.RemoverRegistro(item));

            SalvarSegMercado(request, registros);

            var path = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            // The export runs whatever the list holds, and its return value becomes the out path.
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(registros, path, NOME_ARQUIVO);

            return registros;
        }

        private void SalvarSegMercado(RennotiaParametroAgendamentoSegMercadoModel request, List<RennotiaSegMercadoModel> registros)
        {
            if (registros is null || registros.Count == 0)
                return;

            // All items go into one transaction, so a failure on any item rolls back every insert
            // from this batch.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                registros.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    // DateTime.Now is read inside the loop, so each item gets its own local
                    // timestamp.
                    item.DataImportacao = DateTime.Now;
                    rennotiaSegMercadoModulo.CriarRegistro(item, transaction);
                });

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + e.Message);
                // The bare throw rethrows the original exception with its stack after the
                // rollback, so callers still see the failure.
                throw;
            }
        }

        private List<RennotiaSegMercadoModel> ObterSegMercado(string url, RennotiaParametroAgendamentoSegMercadoModel model)
        {
            // The request comes from the CRM service already authorized for the company and
            // dealer, and is sent as a GET to the given URL.
            var restRequest = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var restClient = new RestClient(url) { Timeout = -1 };
            var response = restClient.Execute(restRequest);
            // Any status other than 200, including other 2xx codes, is treated as failure, and the
            // response body is put into the message.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar o Segmento de Mercado: {response.Content}");

            string strJson = response.Content;
            var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var retorno = JsonSerializer.Deserialize<RennotiaSegMercadoRetorno>(strJson, options);

            // Returns null when the body deserializes to null, which callers treat like an empty
            // list.
            return retorno?.Itens;
        }
    }
}
