/*
 * Calls the Tordavo endpoint hosted as an Azure Function and records each exchange in SisLog.
 * Connection settings come from FraParametroModulo through ObterParametrosComunicacaoTordavo. They
 * are then passed to ObterDadosTordavo, which also uses them to mask credentials before logging.
 * The HTTP call is synchronous: it blocks on its result.
 */
using MelveLin.DTO.Responses.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.Tordavo.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http;
using System.Text;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Application.Tordavo.Services
{
    public class FraApiService : BaseModulo
    {
        private readonly FraParametroModulo fraParametroModulo;

        /// <summary>
        /// Passes a null context through to the base class and to FraParametroModulo.
        /// </summary>
        public FraApiService() : this(null) { }

        public FraApiService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            fraParametroModulo = new FraParametroModulo(dbContext);
        }

        /// <summary>
        /// Serializes body to JSON, posts it with the function key as the code query parameter and
        /// returns the raw response text for the caller to deserialize. The request is logged as
        /// information whether or not it succeeds. On a non-success status the response is logged
        /// again as an error, and its Erro field is thrown as a BeltaroException with status 412.
        /// </summary>
        public string ObterDadosTordavo<T>(FraParametroComunicacao fraParametroComunicacao, T body)
        {
            HttpClient httpClient = new HttpClient();
            string serializedBody = JsonConvert.SerializeObject(body);
            StringContent bodyRequest = new StringContent(serializedBody, Encoding.UTF8, "application/json");
            string url = fraParametroComunicacao.AzureFunctionsUrl;
            // Drops one trailing slash so appending "/Tordavo" never produces a double slash.
            if (url.EndsWith("/"))
            {
                url = url.Remove(url.Length - 1);
            }

            url = url + "/Tordavo?code=" + fraParametroComunicacao.AzureFunctionsKey;
            // .Result blocks the calling thread until the response, and then its content on the
            // next line, are available.
            HttpResponseMessage requestResponse = httpClient.PostAsync(url, bodyRequest).Result;
            string response = requestResponse.Content.ReadAsStringAsync().Result;
            GravaSislog(fraParametroComunicacao, serializedBody, requestResponse, url);
            if (!requestResponse.IsSuccessStatusCode)
            {
                GravaSislog(fraParametroComunicacao, response, requestResponse, url, true);
                FraApiResponse responseObject = JsonConvert.DeserializeObject<FraApiResponse>(response);
                throw new BeltaroException(responseObject.Erro, null, 412, "", null);
            }

            return response;
        }

        /// <summary>
        /// Throws a BeltaroException with status 412 naming Empresa and Revenda when no settings
        /// row exists, so callers never receive null.
        /// </summary>
        public FraParametroComunicacao ObterParametrosComunicacaoTordavo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            FraParametroComunicacao fraParametroComunicacao = fraParametroModulo.ObterParametrosComunicacaoTordavo(empresa, revenda, transaction);

            if (fraParametroComunicacao == null)
                throw new BeltaroException($@"Parâmetros de Comunicação não encontrados no Catálogo de peças: Empresa = {empresa}, Revenda = {revenda}", "", null, 412, "", null);

            return fraParametroComunicacao;
        }

        /// <summary>
        /// Replaces every occurrence of dado in body with five asterisks; empty values and values
        /// of five characters or fewer stay visible. Example: a secret "abcdef12" anywhere in the
        /// text becomes "*****".
        /// </summary>
        private string MascaraDados(string body, string dado)
        {
            int caracteresVisiveis = 5;
            if (string.IsNullOrEmpty(dado) || dado.Length <= caracteresVisiveis)
            {
                return body;
            }

            string dadoComMascara = "".PadLeft(caracteresVisiveis, '*');
            body = body.Replace(dado, dadoComMascara);
            return body;
        }

        /// <summary>
        /// Reads Operacao for the log description. Any failure, including text that is not request
        /// JSON or that deserializes to null, falls back to a fixed error label.
        /// </summary>
        private string ObterOperacao(string body)
        {
            FraDadosRequest request = null;
            try
            {
                request = JsonConvert.DeserializeObject<FraDadosRequest>(body);
                return request.Operacao;
            }
            catch { }
            return "erro (Operação)";
        }

        /// <summary>
        /// Masks the function key in the URL and the CNPJ and both pairs of client credentials in
        /// the body before anything is written. For error entries the masked URL is appended to the
        /// body, and the severity switches from Informacao to Erro.
        /// </summary>
        public void GravaSislog(FraParametroComunicacao fraParametroComunicacao, string body, HttpResponseMessage response, string url, bool erro = false)
        {
            url = MascaraDados(url, fraParametroComunicacao.AzureFunctionsKey);
            body = MascaraDados(body, fraParametroComunicacao.Cnpj);
            body = MascaraDados(body, fraParametroComunicacao.ClientId);
            body = MascaraDados(body, fraParametroComunicacao.ClientSecret);
            body = MascaraDados(body, fraParametroComunicacao.ClientIdV1);
            body = MascaraDados(body, fraParametroComunicacao.ClientSecretV1);
            if (erro)
            {
                body += url;
            }

            // The operation in the description is read from the already masked body.
            SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel
            {
                Empresa = fraParametroComunicacao.Empresa,
                Revenda = fraParametroComunicacao.Revenda,
                Descricao = "Comunicação Catálogo: " + ObterOperacao(body),
                Processo = EnumListaProcessos.JOB,
                Operacao = (char)EnumOperacao.INSERIR
            }, RestSharp.Method.POST, null, (int)response.StatusCode, url, body, response, erro ? EnumListaSeveridades.Erro : EnumListaSeveridades.Informacao);
        }
    }
}
