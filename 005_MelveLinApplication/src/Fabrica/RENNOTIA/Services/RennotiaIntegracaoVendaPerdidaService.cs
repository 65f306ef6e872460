/*
 * Fetches pending lost-sale records, posts each one as JSON to a configured integration URL, and
 * writes the resulting list to a CSV file in the company and dealer input directory. Both public
 * overloads resolve the URL from the request and delegate to the private overload, which checks
 * the URL, sends the records and saves the file. Each record's response content is kept on the
 * record, so the CSV shows what the endpoint returned.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using RestSharp;
using System.Collections.Generic;
using static MelveLin.Application.Geral.ExportarArquivoCsvService;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    public class RennotiaIntegracaoVendaPerdidaService : BaseModulo
    {

        #region Propriedades

        /// <summary>
        /// Fixed file name passed to SalvarComoCsv on every run.
        /// </summary>
        public const string NOME_ARQUIVO = "VendaPerdidaImportados.csv";

        private readonly RENNOTIAParametroModulo parametroModulo;
        private readonly RennotiaMotVendaPerdidaModulo rennotiaMotVendaPerdidaModulo;

        private readonly RennotiaIntegracaoCrmService integracaoCrmService;

        #endregion

        #region Construtores

        public RennotiaIntegracaoVendaPerdidaService()
        {
            this.parametroModulo = new RENNOTIAParametroModulo(DbContext);
            this.rennotiaMotVendaPerdidaModulo = new RennotiaMotVendaPerdidaModulo(DbContext);
            this.integracaoCrmService = new RennotiaIntegracaoCrmService(this.DbContext);
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Gives a summary text instead of the list, for example 3 records yield "Encontrado 3
        /// Venda(s) Perdida(s).", and throws when nothing was found.
        /// </summary>
        public string IntegrarVendaPerdida(RennotiaParametroAgendamentoVendaPerdidaModel request)
        {
            var url = rennotiaMotVendaPerdidaModulo.ObterUrlVendaPerdida(request);

            var vendas = this.IntegrarVendaPerdida(request, url, out var rodape);

            if (vendas == null || vendas.Count == 0)
                throw new BeltaroParametrosRequestInvalidos("Nenhuma Venda Perdida encontrada.");

            else
                return $"Encontrado {vendas.Count} Venda(s) Perdida(s).";
        }

        /// <summary>
        /// Gives the caller both the records and the path of the generated CSV.
        /// </summary>
        public List<RennotiaVendaPerdidaDto> IntegrarVendaPerdida(RennotiaParametroAgendamentoVendaPerdidaModel request, out string fullPathArquivoGerado)
        {
            var url = rennotiaMotVendaPerdidaModulo.ObterUrlVendaPerdida(request);

            return this.IntegrarVendaPerdida(request, url, out fullPathArquivoGerado);
        }

        private List<RennotiaVendaPerdidaDto> IntegrarVendaPerdida(RennotiaParametroAgendamentoVendaPerdidaModel request, string urlIntegracao, out string fullPathArquivoGerado)
        {
            // Assigned before the URL check so the out parameter has a value on every path that
            // returns.
            fullPathArquivoGerado = null;
            if (string.IsNullOrWhiteSpace(urlIntegracao))
                throw new BeltaroParametrosRequestInvalidos("URL para integração de Venda Perdida não definida. Acesse Fábrica RENNOTIA => Parâmetros.");

            // Sending happens before the CSV is written, so the file carries each record's Status.
            var lista = this.EnviarVendaPerdida(urlIntegracao, request);

            string caminho = this.parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);

            fullPathArquivoGerado = SalvarComoCsv(lista, caminho, NOME_ARQUIVO);

            return lista;
        }

        private List<RennotiaVendaPerdidaDto> EnviarVendaPerdida(string url, RennotiaParametroAgendamentoVendaPerdidaModel model)
        {
            var lista = this.rennotiaMotVendaPerdidaModulo.GetVendaPerdidaRennotiaPendente(model);

            // With no pending records, returns null or the empty list without building any
            // request.
            if (lista == null || lista.Count == 0)
                return lista;

            // One authorized request is reused for all items.
            var restRequest = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.POST);

            foreach (var item in lista)
            {
                // Clears the previous item's body so each post carries only the current record's
                // JSON.
                restRequest.Parameters.RemoveAll(p => p.Type == ParameterType.RequestBody);
                // Null properties are left out of the JSON.
                restRequest.AddJsonBody(Newtonsoft.Json.JsonConvert.SerializeObject(item, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore }));

                // integra RENNOTIA
                var client = new RestClient(url) { Timeout = -1 };
                IRestResponse response = client.Execute(restRequest);
                // Stored whether or not the call succeeded.
                item.Status = response.Content;

                // somente atualiza o envio rennotia caso tenha enviado com sucesso
                if (response.IsSuccessful)
                    this.rennotiaMotVendaPerdidaModulo.AtualizarEnvioRennotia(model.Empresa, model.Revenda, item.ContatoId);
            }

            return lista;
        }
        #endregion
    }
}
