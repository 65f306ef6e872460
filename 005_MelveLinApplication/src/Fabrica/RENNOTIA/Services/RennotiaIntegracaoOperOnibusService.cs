/*
 * Downloads Área Operacional Ônibus records for one Empresa/Revenda from a configured endpoint,
 * filters them, inserts them in one transaction and exports them to a CSV in the entry directory.
 * ImportarOperOnibus reads the URL from the request and turns an empty result into an exception.
 * IntegrarOperOnibus resolves the URL through the module and returns the list with the file path.
 * The steps run in a fixed order: fetch, filter, insert, export. A failure at any step stops the
 * later ones.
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
    public class RennotiaIntegracaoOperOnibusService : BaseModulo
    {
        /// <summary>
        /// File name inside the entry directory for the request's Empresa and Revenda.
        /// </summary>
        public const string NOME_ARQUIVO = "OperOnibusImportados.csv";
        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaOperOnibusModulo rennotiaOperOnibusModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        /// <summary>
        /// The module, the parameter lookup and the CRM service are all built on the inherited
        /// DbContext, so the transaction in SalvarOperOnibus belongs to that shared context.
        /// </summary>
        public RennotiaIntegracaoOperOnibusService() : base()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            rennotiaOperOnibusModulo = new RennotiaOperOnibusModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        public string ImportarOperOnibus(RennotiaParametroAgendamentoOperOnibusModel request)
        {
            // The CSV path out value is thrown away; a null or empty list becomes an exception.
            var rennotiaOperOnibus = IntegrarOperOnibus(request, request.UrlOperOnibus, out string _);
            if (rennotiaOperOnibus == null || rennotiaOperOnibus.Count == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma Área Operacional Ônibus encontrado.");
            }
            // The count is inserted into fixed, unpluralised text.
            return $"Encontrado {rennotiaOperOnibus.Count} Área Operacional Ônibus.";
        }

        public List<RennotiaOperOnibusModel> IntegrarOperOnibus(RennotiaParametroAgendamentoOperOnibusModel request, out string fullPathArquivoGerado)
        {
            // Endpoint is resolved by the module from the request rather than read from
            // UrlOperOnibus.
            string urlIntegracao = rennotiaOperOnibusModulo.ObterUrl(request);
            return IntegrarOperOnibus(request, urlIntegracao, out fullPathArquivoGerado);
        }

        private List<RennotiaOperOnibusModel> IntegrarOperOnibus(RennotiaParametroAgendamentoOperOnibusModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            // Set immediately so the out parameter has a value even before the export runs.
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlIntegracao))
            {
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Área Operacional Ônibus não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            var rennotiaOperOnibus = ObterOperOnibus(urlIntegracao, request);

            //Remover inválidos
            rennotiaOperOnibus?.RemoveAll(item => rennotiaOperOnibusModulo.RemoverRegistro(item));
            // Inserting happens before the export, so the CSV reflects only a committed batch.
            SalvarOperOnibus(request, rennotiaOperOnibus);

            string pathEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(rennotiaOperOnibus, pathEntrada, NOME_ARQUIVO);

            return rennotiaOperOnibus;
        }

        private void SalvarOperOnibus(RennotiaParametroAgendamentoOperOnibusModel request, List<RennotiaOperOnibusModel> registros)
        {
            // Null or empty input returns without touching the database.
            if (registros == null || registros.Count == 0)
            {
                return;
            }

            var transaction = DbContext.BeginTrasaction();
            try
            {
                // Each record is stamped with the caller's Empresa, Revenda and current local
                // time, then inserted within the shared transaction.
                registros.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    rennotiaOperOnibusModulo.CriarRegistro(item, transaction);
                });
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // One failing record undoes the whole batch; throw; keeps the original stack
                // trace.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine($"Erro: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Performs an authorized GET with no SisLog entry. Errors reach the caller unlogged.
        /// </summary>
        private List<RennotiaOperOnibusModel> ObterOperOnibus(string url, RennotiaParametroAgendamentoOperOnibusModel model)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

            var client = new RestClient(url);
            // -1 disables the client-side timeout, so a slow endpoint holds this call open.
            client.Timeout = -1;
            var response = client.Execute(request);

            // Only 200 is accepted; other statuses throw with the response body in the message.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar a Área Operacional Ônibus: {response.Content}");
            }

            var retorno = response.Content;
            var opcoesSerializer = new JsonSerializerOptions()
            {
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
            };
            // Property names match case-sensitively by default. A JSON null body gives null
            // through ?. instead of an empty list.
            var rennotiaOperOnibusModel = JsonSerializer.Deserialize<RennotiaOperOnibusRetorno>(retorno, opcoesSerializer)?.Itens;

            return rennotiaOperOnibusModel;
        }
    }
}
