/*
 * Downloads Produto Serviços records for one Empresa/Revenda from a configured endpoint and
 * removes those the module rejects. It inserts the rest in a single transaction and exports them
 * to a CSV in the entry directory. ImportarProdServicos takes the URL from the request and raises
 * an exception when nothing is left. IntegrarProdServicos resolves the URL through the module and
 * returns the list plus the file path. Fetch, filter, insert and export run in sequence. An
 * exception at any step prevents the later ones.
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
    public class RennotiaIntegracaoProdServicosService : BaseModulo
    {
        /// <summary>
        /// Created inside the directory returned by ObterDiretorioEntrada for the request's Empresa
        /// and Revenda.
        /// </summary>
        public const string NOME_ARQUIVO = "ProdServicosImportados.csv";
        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaProdServicosModulo rennotiaProdServicosModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        /// <summary>
        /// Every collaborator shares the inherited DbContext, so SalvarProdServicos can hand its
        /// transaction to CriarRegistro.
        /// </summary>
        public RennotiaIntegracaoProdServicosService() : base()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            rennotiaProdServicosModulo = new RennotiaProdServicosModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        public string ImportarProdServicos(RennotiaParametroAgendamentoProdServicosModel request)
        {
            // Uses the request's own URL field and ignores the CSV path. Null or empty results
            // throw.
            var rennotiaProdServicos = IntegrarProdServicos(request, request.UrlProdServicos, out string _);
            if (rennotiaProdServicos == null || rennotiaProdServicos.Count == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum Produto Serviços encontrado.");
            }
            // The message is not pluralised; the count is simply placed in fixed text.
            return $"Encontrado {rennotiaProdServicos.Count} Produto Serviços.";
        }

        public List<RennotiaProdServicosModel> IntegrarProdServicos(RennotiaParametroAgendamentoProdServicosModel request, out string fullPathArquivoGerado)
        {
            // Unlike ImportarProdServicos, the URL comes from the module's lookup for this
            // request.
            string urlIntegracao = rennotiaProdServicosModulo.ObterUrl(request);
            return IntegrarProdServicos(request, urlIntegracao, out fullPathArquivoGerado);
        }

        private List<RennotiaProdServicosModel> IntegrarProdServicos(RennotiaParametroAgendamentoProdServicosModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            // Initialised first so the out parameter holds null until the export sets it.
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlIntegracao))
            {
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Produto Serviços não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            var rennotiaProdServicos = ObterProdServicos(urlIntegracao, request);

            //Remover inválidos
            rennotiaProdServicos?.RemoveAll(item => rennotiaProdServicosModulo.RemoverRegistro(item));
            // Inserted before exporting, so the CSV is produced only after the commit.
            SalvarProdServicos(request, rennotiaProdServicos);

            string pathEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(rennotiaProdServicos, pathEntrada, NOME_ARQUIVO);

            return rennotiaProdServicos;
        }

        private void SalvarProdServicos(RennotiaParametroAgendamentoProdServicosModel request, List<RennotiaProdServicosModel> registros)
        {
            // An absent or empty list returns without starting a transaction.
            if (registros == null || registros.Count == 0)
            {
                return;
            }

            var transaction = DbContext.BeginTrasaction();
            try
            {
                // Each record receives the caller's Empresa and Revenda and the current local time
                // before its insert joins the batch transaction.
                registros.ForEach(item =>
                {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    rennotiaProdServicosModulo.CriarRegistro(item, transaction);
                });
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // A single failing insert rolls back all of them, then the same exception is
                // rethrown.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine($"Erro: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Unlike the leads flow, this GET writes nothing to SisLog, so failures surface only to
        /// the caller.
        /// </summary>
        private List<RennotiaProdServicosModel> ObterProdServicos(string url, RennotiaParametroAgendamentoProdServicosModel model)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

            var client = new RestClient(url);
            // -1 means no client-side time limit, so the call waits for the endpoint however long
            // it takes.
            client.Timeout = -1;
            var response = client.Execute(request);

            // Non-200 responses throw with the body included in the message.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar o Produto Serviços: {response.Content}");
            }

            var retorno = response.Content;
            var opcoesSerializer = new JsonSerializerOptions()
            {
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
            };
            // A JSON null body makes this null, not an empty list, and the callers handle null
            // separately.
            var rennotiaProdServicosModel = JsonSerializer.Deserialize<RennotiaProdServicosRetorno>(retorno, opcoesSerializer)?.Itens;

            return rennotiaProdServicosModel;
        }
    }
}
