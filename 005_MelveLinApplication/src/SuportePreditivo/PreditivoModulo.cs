/*
 * Lists dealer branches from GER_REVENDA and posts JSON bodies to the predictive support service
 * with a bearer token. PostAsync builds the address through MontarUrl from the configured tag,
 * serializes the body with Newtonsoft.Json, and turns any non-success status into an
 * InvalidOperationException. One static HttpClient is shared by every instance, while the query
 * runs on the context passed to the constructor.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MelveLin.DTO.Interfaces.SuportePreditivo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;

namespace MelveLin.Application.SuportePreditivo
{
    /// <summary>
    /// Shared part of the predictive support jobs: the branches to process and the post of each
    /// summary to the predictive support service. The service address is the conexao.dat tag
    /// [URL_SUPORTE_PREDITIVO]; the token is DadosSecretosModel.TokenSuportePreditivo.
    /// </summary>
    public class PreditivoModulo : BaseModulo, IPreditivoModulo
    {
        public const string TagUrlSuportePreditivo = "URL_SUPORTE_PREDITIVO";

        /// <summary>
        /// The two-minute timeout covers every post from any instance; a request exceeding it fails
        /// from SendAsync with an exception instead of returning a response.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };

        public PreditivoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public async Task<IEnumerable<CodEmpresaRevendaModel>> ObterRevendasAsync()
        {
            // Rows come ordered by company, then branch, so callers see a stable order.
            const string sql = @"select EMPRESA as Empresa,
                                        REVENDA as Revenda,
                                        MARCA as Marca
                                   from GER_REVENDA
                                  order by EMPRESA, REVENDA";

            return await DbContext.ObterListaAsync<CodEmpresaRevendaModel>(sql);
        }

        public async Task PostAsync<T>(T body, string endpoint) where T : class
        {
            // A blank configured address throws from MontarUrl before any request is built or
            // sent.
            var request = new HttpRequestMessage(HttpMethod.Post, MontarUrl(ConexaoDatModelFactory.TagConexaoDatParam(TagUrlSuportePreditivo), endpoint))
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", DadosSecretosModel.TokenSuportePreditivo);

            // A successful response returns without its body being read; disposal happens when the
            // method ends.
            using var response = await httpClient.SendAsync(request);
            if (!response.IsSuccessStatusCode)
            {
                var conteudo = await response.Content.ReadAsStringAsync();
                // The message carries the numeric status, for example 401, the endpoint and the
                // response text.
                throw new InvalidOperationException($"Suporte preditivo respondeu {(int)response.StatusCode} em {endpoint}: {conteudo}");
            }
        }

        /// <summary>
        /// Joins the service address and the endpoint with one slash, e.g. "http://host/api/" and
        /// "v1/agendamentoFord/create" give "http://host/api/v1/agendamentoFord/create".
        /// </summary>
        public static string MontarUrl(string urlBase, string endpoint)
        {
            if (string.IsNullOrWhiteSpace(urlBase))
                throw new InvalidOperationException($"Endereço do suporte preditivo não configurado: informe [{TagUrlSuportePreditivo}] no conexao.dat.");

            // Trailing slashes of the base and leading slashes of the endpoint are stripped, so
            // exactly one slash joins them; a null endpoint yields the base plus a trailing slash.
            return urlBase.Trim().TrimEnd('/') + "/" + (endpoint ?? string.Empty).TrimStart('/');
        }
    }
}
