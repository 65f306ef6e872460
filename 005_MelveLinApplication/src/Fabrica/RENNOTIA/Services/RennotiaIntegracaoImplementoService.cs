/*
 * Imports implement records from the RENNOTIA CRM. Records are fetched with an authorized GET and
 * filtered through RennotiaImplementoModulo. The rest are tagged with the requesting company and
 * branch and inserted in one transaction, and the result is written as a CSV file in the input
 * directory. ImportarImplemento uses the request's own UrlImplemento, while IntegrarImplemento
 * resolves the URL through the implement module.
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
    public class RennotiaIntegracaoImplementoService : BaseModulo
    {
        public const string NOME_ARQUIVO = "ImplementoImportados.csv";

        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaImplementoModulo rennotiaImplementoModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        public RennotiaIntegracaoImplementoService()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            rennotiaImplementoModulo = new RennotiaImplementoModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        /// <summary>
        /// Throws when no records remain after filtering, so a message is returned only for a
        /// non-empty import.
        /// </summary>
        public string ImportarImplemento(RennotiaParametroAgendamentoImplementoModel request)
        {
            var registros = IntegrarImplemento(request, request.UrlImplemento, out _);
            if (registros == null || registros.Count == 0)
                throw new BeltaroParametrosRequestInvalidos("Nenhum Implemento encontrado.");
            return $"Encontrado {registros.Count} Implemento.";
        }

        public List<RennotiaImplementoModel> IntegrarImplemento(RennotiaParametroAgendamentoImplementoModel request, out string fullPathArquivoGerado)
        {
            var url = rennotiaImplementoModulo.ObterUrl(request);
            return IntegrarImplemento(request, url, out fullPathArquivoGerado);
        }

        /// <summary>
        /// fullPathArquivoGerado stays null unless the export runs.
        /// </summary>
        private List<RennotiaImplementoModel> IntegrarImplemento(RennotiaParametroAgendamentoImplementoModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlIntegracao))
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Implemento não definido. Acesse Fábrica RENNOTIA => Parâmetros.");

            var registros = ObterImplemento(urlIntegracao, request);

            // Items for which RemoverRegistro returns true leave the list before saving and
            // export. A null list passes through unchanged.
            registros?.RemoveAll(item => rennotiaImplementoModulo.RemoverRegistro(item));
            SalvarImplemento(request, registros);

            var dirEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, dirEntrada, NOME_ARQUIVO);

            return registros;
        }

        /// <summary>
        /// Empresa and Revenda come from the request, not from the CRM payload, so every record is
        /// stored under the caller's company and branch.
        /// </summary>
        private void SalvarImplemento(RennotiaParametroAgendamentoImplementoModel request, List<RennotiaImplementoModel> registros)
        {
            if (registros == null || registros.Count == 0)
                return;

            // All inserts share one transaction, so a failure on any record undoes the whole
            // batch.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                registros.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    rennotiaImplementoModulo.CriarRegistro(item, transaction);
                });

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // The rollback runs before the rethrow, and the bare throw keeps the original
                // exception and stack trace.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + ex.Message);
                throw;
            }
        }

        private List<RennotiaImplementoModel> ObterImplemento(string url, RennotiaParametroAgendamentoImplementoModel model)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var client = new RestClient(url);
            client.Timeout = -1;
            IRestResponse response = client.Execute(request);
            // A status other than 200 aborts the import before anything is deleted or saved, and
            // the response body goes into the message.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos("Falha ao importar o Implemento: " + response.Content);

            var json = response.Content;
            var options = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var item = JsonSerializer.Deserialize<RennotiaImplementoRetorno>(json, options);
            // Returns null when the body has no Itens list, and the later steps then treat the
            // import as empty.
            return item?.Itens;
        }
    }
}
