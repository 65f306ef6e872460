/*
 * Imports contact-function records from the RENNOTIA CRM into local storage. The records are
 * fetched with an authorized GET and filtered through the entry module. What remains is inserted
 * in one transaction, and the result is also written as a CSV file in the input directory.
 * ImportarFuncaoContato takes the URL from the request itself, while IntegrarFuncaoContato
 * resolves it through the entry module. Both run the same private pipeline.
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
    public class RennotiaIntegracaoFuncaoContatoService : BaseModulo
    {
        public const string NOME_ARQUIVO = "FuncaoContatoImportados.csv";
        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaFuncaoContatoEntradaModulo funcaoContatoEntradaModulo;
        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        public RennotiaIntegracaoFuncaoContatoService()
        {
            parametroModulo = new RENNOTIAParametroModulo(DbContext);
            funcaoContatoEntradaModulo = new RennotiaFuncaoContatoEntradaModulo(DbContext);
            integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
        }

        /// <summary>
        /// Throws when nothing is left after filtering, so callers get a count only for a non-empty
        /// import.
        /// </summary>
        public string ImportarFuncaoContato(RennotiaParametroAgendamentoFuncaoContatoModel request)
        {
            var lista = IntegrarFuncaoContato(request, request.UrlFuncaoContato, out _);
            if (lista == null || lista.Count == 0)
                throw new BeltaroParametrosRequestInvalidos("Nenhuma Função Contato encontrada.");
            return $"Encontrado {lista.Count} Função(ões) Contato.";
        }

        public List<RennotiaFuncaoContatoEntradaModel> IntegrarFuncaoContato(RennotiaParametroAgendamentoFuncaoContatoModel request, out string fullPathArquivoGerado)
        {
            var url = funcaoContatoEntradaModulo.ObterUrlFuncaoContato(request);
            return IntegrarFuncaoContato(request, url, out fullPathArquivoGerado);
        }

        /// <summary>
        /// The out path is null until the export runs, so it stays null when the URL check or any
        /// later step throws.
        /// </summary>
        private List<RennotiaFuncaoContatoEntradaModel> IntegrarFuncaoContato(RennotiaParametroAgendamentoFuncaoContatoModel request, string urlFuncaoContato, out string fullPathArquivoGerado)
        {
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlFuncaoContato))
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Função Contato não definida. Acesse Fábrica RENNOTIA => Parâmetros => Função Contato API");

            var funcaoContatos = ObterFuncaoContato(urlFuncaoContato, request);

            // Records for which RemoverFuncaoContato returns true are dropped from the list, so
            // they are neither saved nor written to the CSV. A null list skips this step.
            funcaoContatos?.RemoveAll(item => funcaoContatoEntradaModulo.RemoverFuncaoContato(item));
            SalvarFuncaoContato(funcaoContatos);

            var dirEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
            fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(funcaoContatos, dirEntrada, NOME_ARQUIVO);

            return funcaoContatos;
        }

        /// <summary>
        /// Stamps each record with the current time and inserts it. Either all inserts commit or
        /// all are rolled back. A null or empty list opens no transaction.
        /// </summary>
        private void SalvarFuncaoContato(List<RennotiaFuncaoContatoEntradaModel> funcaoContato)
        {
            if (funcaoContato == null || funcaoContato.Count == 0)
                return;

            var transaction = DbContext.BeginTrasaction();
            try
            {
                funcaoContato.ForEach(item =>
                {
                    // DateTime.Now is read once per record, so records from one import can carry
                    // slightly different timestamps.
                    item.DataImportacao = DateTime.Now;
                    funcaoContatoEntradaModulo.CriarFuncaoContato(item, transaction);
                });

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // The rollback comes before the rethrow, so no partial import is left behind. The
                // bare throw keeps the original stack trace.
                DbContext.RollbackTransaction(transaction);
                Console.WriteLine("Erro: " + ex.Message);
                throw;
            }
        }

        private List<RennotiaFuncaoContatoEntradaModel> ObterFuncaoContato(string url, RennotiaParametroAgendamentoFuncaoContatoModel model)
        {
            var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
            var client = new RestClient(url);
            client.Timeout = -1;
            IRestResponse response = client.Execute(request);
            // Any status other than 200 fails the import, with the response body in the message.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroParametrosRequestInvalidos("Falha ao importar Função Contato: " + response.Content);

            var json = response.Content;
            var options = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var item = JsonSerializer.Deserialize<FuncaoContatoRetorno>(json, options);
            // Returns null when the body deserializes to null or has no FuncaoContato list. Later
            // steps skip saving in that case, and the public entry point then reports that nothing
            // was found.
            return item?.FuncaoContato;
        }
    }
}
