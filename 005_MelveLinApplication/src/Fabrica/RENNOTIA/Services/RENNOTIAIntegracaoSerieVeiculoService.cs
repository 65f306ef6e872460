/*
 * Imports four vehicle catalogues (family, series, model and colour) from separate HTTP endpoints
 * and stores each one in its own transaction. Each is also written to its own CSV file in the
 * company's input directory. Every catalogue follows the same pipeline: check the URL, fetch with
 * an authorized GET, drop the items the items module filters out, save them stamped with company,
 * dealer and import time, then export. The two public methods differ only in where the URLs come
 * from and what they return. ImportarItensVeiculo reads the URLs from the request and builds a
 * text summary. IntegrarItensVeiculo resolves them through the module and returns the lists with
 * their CSV paths. Families are always processed before series, because the series filter checks
 * each series' family through the module.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    /// <summary>
    /// All collaborators share the DbContext inherited from BaseModulo.
    /// </summary>
    public class RennotiaIntegracaoSerieVeiculoService : BaseModulo
    {
        public const string NOME_ARQUIVO_ITENS_VEICULO = "ItensVeiculoImportados.csv";

        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaItensVeiculoModulo itensVeiculoModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        public RennotiaIntegracaoSerieVeiculoService()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            itensVeiculoModulo = new RennotiaItensVeiculoModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        /// <summary>
        /// Each catalogue is fetched, saved and exported independently, so catalogues processed
        /// earlier stay committed if a later one throws.
        /// </summary>
        public string ImportarItensVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request)
        {
            string mensagemRetorno = "";
            var separador = " \n";

            var familiaVeiculo = IntegrarFamiliaVeiculo(request, request.UrlFamiliaVeiculo, out string _);
            var serieVeiculo = IntegrarSerieVeiculo(request, request.UrlSerieVeiculo, out string _);
            var modeloVeiculo = IntegrarModeloVeiculo(request, request.UrlModeloVeiculo, out string _);
            var corVeiculo = IntegrarCorVeiculo(request, request.UrlCorVeiculo, out string _);

            // Appends one line per catalogue to mensagemRetorno. An empty or null list adds the
            // "none" text, otherwise the count is formatted into the template. Every line,
            // including the last, ends with the separator.
            Action<IList, string, string> IfListNullOrCount0 = (IList lista, string textoNenhum, string textoRegistros) =>
            {
                if(lista is null || lista.Count == 0)
                    mensagemRetorno += textoNenhum + separador;
                else
                    mensagemRetorno += string.Format(textoRegistros, lista.Count) + separador;
            };
            // For example, 3 families and no series produces "Encontrado 3 Família(s). \nNenhuma
            // Série encontrada. \n" before the model and colour lines.
            IfListNullOrCount0(familiaVeiculo, "Nenhuma Família encontrada.", "Encontrado {0} Família(s).");
            IfListNullOrCount0(serieVeiculo, "Nenhuma Série encontrada.", "Encontrado {0} Série(s).");
            IfListNullOrCount0(modeloVeiculo, "Nenhum Modelo encontrado.", "Encontrado {0} Modelo(s).");
            IfListNullOrCount0(corVeiculo, "Nenhuma Cor encontrada.", "Encontrado {0} Cor(es).");

            // The nested ifs throw only when all four lists are null or empty; if any one
            // catalogue has items, the summary is returned instead.
            if (familiaVeiculo is null || familiaVeiculo.Count == 0)
                if(serieVeiculo is null || serieVeiculo.Count == 0)
                    if (modeloVeiculo is null || modeloVeiculo.Count == 0)
                        if (corVeiculo is null || corVeiculo.Count == 0)
                            throw new BeltaroParametrosRequestInvalidos("Nenhum item encontrado.");
            
            return mensagemRetorno;
        }

        /// <summary>
        /// URLs resolved here may differ from the Url properties carried on the request, which
        /// ImportarItensVeiculo uses.
        /// </summary>
        public RennotiaItensVeiculoImportados IntegrarItensVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request)
        {
            var urlFamiliaVeiculo = itensVeiculoModulo.ObterUrlFamiliaVeiculo(request);
            var urlSerieVeiculo = itensVeiculoModulo.ObterUrlSerieVeiculo(request);
            var urlModeloVeiculo = itensVeiculoModulo.ObterUrlModeloVeiculo(request);
            var urlCorVeiculo = itensVeiculoModulo.ObterUrlCorVeiculo(request);

            // The out paths stay null for any catalogue whose export did not run. A missing URL
            // throws before the later catalogues are attempted.
            var familiaVeiculo = IntegrarFamiliaVeiculo(request, urlFamiliaVeiculo, out string fullPathFamilia);
            var serieVeiculo = IntegrarSerieVeiculo(request, urlSerieVeiculo, out string fullPathSerie);
            var modeloVeiculo = IntegrarModeloVeiculo(request, urlModeloVeiculo, out string fullPathModelo);
            var corVeiculo = IntegrarCorVeiculo(request, urlCorVeiculo, out string fullPathCor);

            return new RennotiaItensVeiculoImportados
            {
                FamiliasImportadas = familiaVeiculo,
                SeriesImportadas = serieVeiculo,
                ModelosImportadas = modeloVeiculo,
                CoresImportadas = corVeiculo,
                FullPathArquivoGeradoFamilias = fullPathFamilia,
                FullPathArquivoGeradoSeries = fullPathSerie,
                FullPathArquivoGeradoModelos = fullPathModelo,
                FullPathArquivoGeradoCores = fullPathCor
            };
        }

        /// <summary>
        /// Applies the shared pipeline to families, with its own CSV file name.
        /// </summary>
        private List<RennotiaFamiliaVeiculoModel> IntegrarFamiliaVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, string urlFamiliaVeiculo, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlFamiliaVeiculo))
                throw new BeltaroParametrosRequestInvalidos("URL para integração da Família do Veículo não definida. Acesse Fábrica RENNOTIA => Parâmetros => Série Veículo API: URL para Endpoint da Família do Veículo");

            var familiaVeiculo = ObterFamiliaVeiculo(urlFamiliaVeiculo, request);
            // Families for which RemoverFamiliaVeiculo returns true are dropped before saving and
            // exporting.
            familiaVeiculo?.RemoveAll(item => itensVeiculoModulo.RemoverFamiliaVeiculo(item));

            SalvarFamiliaVeiculo(request, familiaVeiculo);

            var path = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            // The export runs even when the filtered list is empty or null; its result is what the
            // caller receives as the path.
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(familiaVeiculo, path, "FamiliaItensVeiculoImportados.csv");

            return familiaVeiculo;
        }

        /// <summary>
        /// The parameter is named serieVeiculo but holds families. Null or empty lists return
        /// without opening a transaction.
        /// </summary>
        private void SalvarFamiliaVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, List<RennotiaFamiliaVeiculoModel> serieVeiculo)
        {
            if (serieVeiculo is null || serieVeiculo.Count == 0)
                return;

            // One transaction covers all families, so one failed insert undoes the whole batch.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                serieVeiculo.ForEach(item => {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    itensVeiculoModulo.CriarFamiliaVeiculo(item, transaction);
                });

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                // Rolls back, logs the message to the console and rethrows the original exception.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Deserializes the body into FamiliaVeiculoRetorno and returns its FamiliaVeiculo list, or
        /// null when the body yields no object.
        /// </summary>
        private List<RennotiaFamiliaVeiculoModel> ObterFamiliaVeiculo(string url, RennotiaParametroAgendamentoItensVeiculoModel model)
        {
            var restRequest = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var restClient = new RestClient(url) { Timeout = -1 };
            var response = restClient.Execute(restRequest);
            // Only status 200 counts as success; anything else throws with the response body in
            // the message.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar a Família do Veículo: {response.Content}");

            string strJson = response.Content;
            var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var objeto = JsonSerializer.Deserialize<FamiliaVeiculoRetorno>(strJson, options);

            return objeto?.FamiliaVeiculo;
        }

        /// <summary>
        /// Same pipeline as families, but with a stricter filter that also consults the family of
        /// each series.
        /// </summary>
        private List<RennotiaSerieVeiculoModel> IntegrarSerieVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, string urlSerieVeiculo, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlSerieVeiculo))
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Série Veículo não definida. Acesse Fábrica RENNOTIA => Parâmetros => Série Veículo API: URL para Endpoint de Série Veículo");

            var serieVeiculo = ObterSerieVeiculo(urlSerieVeiculo, request);
            // A series is kept only when RemoverSerieVeiculo returns false and
            // RemoverFamiliaVeiculo returns true for a stub family built from its FamiliaSerie. If
            // either test fails, it is dropped.
            serieVeiculo?.RemoveAll(item => itensVeiculoModulo.RemoverSerieVeiculo(item) || !itensVeiculoModulo.RemoverFamiliaVeiculo(new RennotiaFamiliaVeiculoModel { IdFamiliaSerie = item.FamiliaSerie }));

            SalvarSerieVeiculo(request, serieVeiculo);

            var path = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            // Exported to its own file, so each catalogue's CSV is independent of the others.
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(serieVeiculo, path, "SerieItensVeiculoImportados.csv");

            return serieVeiculo;
        }

        /// <summary>
        /// Mirrors SalvarFamiliaVeiculo: it stamps company, dealer and a per-item DateTime.Now,
        /// inserts everything in one transaction, and rolls back and rethrows on any error.
        /// </summary>
        private void SalvarSerieVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, List<RennotiaSerieVeiculoModel> serieVeiculo)
        {
            if (serieVeiculo is null || serieVeiculo.Count == 0)
                return;

            var transaction = DbContext.BeginTrasaction();
            try
            {
                serieVeiculo.ForEach(item => {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    itensVeiculoModulo.CriarSerieVeiculo(item, transaction);
                });
                    
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Authorized GET against the series URL. A non-200 status throws with the body; otherwise
        /// the SerieVeiculo list is returned, or null.
        /// </summary>
        private List<RennotiaSerieVeiculoModel> ObterSerieVeiculo(string url, RennotiaParametroAgendamentoItensVeiculoModel model)
        {
            var restRequest = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var restClient = new RestClient(url) { Timeout = -1 };
            var response = restClient.Execute(restRequest);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar a Série Veículo: {response.Content}");

            string strJson = response.Content;
            var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var objeto = JsonSerializer.Deserialize<SerieVeiculoRetorno>(strJson, options);

            return objeto?.SerieVeiculo;
        }
    
        /// <summary>
        /// Model pipeline: check the URL, fetch, filter with RemoverModeloVeiculo, save, then
        /// export to ModeloItensVeiculoImportados.csv.
        /// </summary>
        private List<RennotiaModeloVeiculoModel> IntegrarModeloVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, string urlModeloVeiculo, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlModeloVeiculo))
                throw new BeltaroParametrosRequestInvalidos("URL para integração do Modelo do Veículo não definida. Acesse Fábrica RENNOTIA => Parâmetros => Série Veículo API: URL para Endpoint do Modelo Veículo");

            var modeloVeiculo = ObterModeloVeiculo(urlModeloVeiculo, request);
            // Models for which RemoverModeloVeiculo returns true never reach the database or the
            // CSV.
            modeloVeiculo?.RemoveAll(item => itensVeiculoModulo.RemoverModeloVeiculo(item));

            SalvarModeloVeiculo(request, modeloVeiculo);

            var path = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(modeloVeiculo, path, "ModeloItensVeiculoImportados.csv");

            return modeloVeiculo;
        }

        /// <summary>
        /// Despite the parameter name, it saves models, with the same stamping, single transaction
        /// and rollback-then-rethrow rule as the other Salvar methods.
        /// </summary>
        private void SalvarModeloVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, List<RennotiaModeloVeiculoModel> serieVeiculo)
        {
            if (serieVeiculo is null || serieVeiculo.Count == 0)
                return;

            var transaction = DbContext.BeginTrasaction();
            try
            {
                serieVeiculo.ForEach(item => {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    itensVeiculoModulo.CriarModeloVeiculo(item, transaction);
                });

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Deserializes into ModeloVeiculoRetorno and returns its ModeloVeiculo list, or null when
        /// deserialization gives no object.
        /// </summary>
        private List<RennotiaModeloVeiculoModel> ObterModeloVeiculo(string url, RennotiaParametroAgendamentoItensVeiculoModel model)
        {
            var restRequest = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var restClient = new RestClient(url) { Timeout = -1 };
            var response = restClient.Execute(restRequest);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar o Modelo do Veículo: {response.Content}");

            string strJson = response.Content;
            var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var objeto = JsonSerializer.Deserialize<ModeloVeiculoRetorno>(strJson, options);

            return objeto?.ModeloVeiculo;
        }

        /// <summary>
        /// Colour pipeline, processed last by both public methods, so a missing colour URL throws
        /// only after the other three catalogues have been saved and exported.
        /// </summary>
        private List<RennotiaCorVeiculoModel> IntegrarCorVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, string urlCorVeiculo, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlCorVeiculo))
                throw new BeltaroParametrosRequestInvalidos("URL para integração da Cor do Veículo não definida. Acesse Fábrica RENNOTIA => Parâmetros => Série Veículo API: URL para Endpoint da Cor do Veículo");

            var corVeiculo = ObterCorVeiculo(urlCorVeiculo, request);
            // Colours for which RemoverCorVeiculo returns true are excluded from saving, export
            // and the returned list.
            corVeiculo?.RemoveAll(item => itensVeiculoModulo.RemoverCorVeiculo(item));

            SalvarCorVeiculo(request, corVeiculo);

            var path = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = Geral.ExportarArquivoCsvService.SalvarComoCsv(corVeiculo, path, "CorItensVeiculoImportados.csv");

            return corVeiculo;
        }

        /// <summary>
        /// Saves colours in one transaction, each stamped with company, dealer and its own import
        /// time; any failure rolls back the batch and rethrows.
        /// </summary>
        private void SalvarCorVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request, List<RennotiaCorVeiculoModel> serieVeiculo)
        {
            if (serieVeiculo is null || serieVeiculo.Count == 0)
                return;

            var transaction = DbContext.BeginTrasaction();
            try
            {
                serieVeiculo.ForEach(item => {
                    item.Empresa = request.Empresa;
                    item.Revenda = request.Revenda;
                    item.DataImportacao = DateTime.Now;
                    itensVeiculoModulo.CriarCorVeiculo(item, transaction);
                });

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Fetches colours with the CRM-authorized GET; only status 200 is accepted.
        /// </summary>
        private List<RennotiaCorVeiculoModel> ObterCorVeiculo(string url, RennotiaParametroAgendamentoItensVeiculoModel model)
        {
            var restRequest = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var restClient = new RestClient(url) { Timeout = -1 };
            var response = restClient.Execute(restRequest);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos($"Falha ao importar a Cor do Veículo: {response.Content}");

            string strJson = response.Content;
            var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var objeto = JsonSerializer.Deserialize<CorVeiculoRetorno>(strJson, options);

            // Returns null if the body deserializes to nothing, which SalvarCorVeiculo skips and
            // the summary reports as "Nenhuma Cor encontrada.".
            return objeto?.CorVeiculo;
        }

    }
}
