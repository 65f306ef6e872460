using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using MelveLin.SisLog.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System.Net;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara
{
    /// <summary>
    /// Base das rotinas de garantia Clara da RENNOTIA: empresa / revenda da SG, acesso à API Clara
    /// (OAuth2 client credentials, ambiente de produção ou homologação conforme CLARA_AMBIENTE em
    /// RENNOTIA_PARAMETRO) e a sequência das tabelas RENNOTIA_SG_*_CLARA.
    /// </summary>
    public class RennotiaSGClaraBaseModulo : BaseModulo
    {
        /// <summary>
        /// Origem das requisições à API Clara, gravada no log quando a requisição falha
        /// </summary>
        public static class ProductType
        {
            public const int CLARA = 1;
        }

        private static readonly string[] TabelasSequencia =
        {
            "RENNOTIA_SG_ADICIONAL_CLARA",
            "RENNOTIA_SG_ARQUIVOS_CLARA",
            "RENNOTIA_SG_ITEM_CLARA",
            "RENNOTIA_SG_SERVICO_CLARA"
        };

        private RennotiaParametroModel _parametro;

        public int CodEmpresa { get; }

        public int CodRevenda { get; }

        public RennotiaSGClaraBaseModulo(int empresa, int revenda) : base()
        {
            CodEmpresa = empresa;
            CodRevenda = revenda;
        }

        protected RennotiaParametroModel ParametroClara
        {
            get
            {
                if (_parametro == null)
                {
                    _parametro = new RENNOTIAParametroModulo(DbContext).ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel { Empresa = CodEmpresa, Revenda = CodRevenda })
                        ?? throw new BeltaroException($"Parâmetros da RENNOTIA não cadastrados para a empresa {CodEmpresa} / revenda {CodRevenda}.", statusCode: 412);
                }

                return _parametro;
            }
        }

        /// <summary>
        /// Ambiente de produção quando CLARA_AMBIENTE = 'P'; homologação nos demais casos
        /// </summary>
        protected bool AmbienteProducao => char.ToUpperInvariant(ParametroClara.ClaraAmbiente ?? 'H') == 'P';

        /// <summary>
        /// Identificação do usuário (client) da concessionária na API Clara
        /// </summary>
        protected string UID => AmbienteProducao ? ParametroClara.ClaraClientProd : ParametroClara.ClaraClientHomo;

        private string UrlApi => AmbienteProducao ? ParametroClara.ClaraUrlApiProd : ParametroClara.ClaraUrlApiHomo;

        /// <summary>
        /// Diretório onde os anexos são preparados antes do envio
        /// </summary>
        protected string ObterDiretorioSaida()
        {
            return ParametroClara.DirArqSaidaGarantia;
        }

        /// <summary>
        /// Próxima SEQUENCIA de uma tabela da SG Clara para a OS / SG
        /// </summary>
        protected int ObterSequencia(string tabela, int nroOs, long nroSg)
        {
            if (!TabelasSequencia.Contains(tabela))
            {
                throw new BeltaroException($"Tabela {tabela} não possui sequência de SG Clara.");
            }

            var sql = $@"SELECT COALESCE(MAX(SEQUENCIA), 0) + 1 FROM {tabela}
                         WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";

            return DbContext.ObterScalar<int>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
        }

        /// <summary>
        /// Chama a rota da API Clara com o token da concessionária; corpo JSON quando informado
        /// </summary>
        protected IRestResponse ConsumirApiClaraRennotia(string corpo, string rota, Method metodoHttp = Method.GET, int origemRequisicao = ProductType.CLARA)
        {
            var request = CriarRequisicaoAutorizada(metodoHttp);

            if (!string.IsNullOrEmpty(corpo))
            {
                request.AddParameter("application/json", corpo, ParameterType.RequestBody);
            }

            var response = new RestClient(MontaUrl(rota)) { Timeout = -1 }.Execute(request);

            if (!response.IsSuccessful)
            {
                GravarLogInformacao(origemRequisicao, $"{metodoHttp} {rota}: {(int)response.StatusCode} {response.Content ?? response.ErrorMessage}");
            }

            return response;
        }

        /// <summary>
        /// Consulta de informações do veículo na API Clara
        /// </summary>
        protected T ConsomeAPIVeiculos<T>(string rota)
        {
            var response = ConsumirApiClaraRennotia(string.Empty, rota.Replace("UID_PLACEHOLDER", WebUtility.UrlEncode(UID ?? string.Empty)), Method.GET);

            if (!response.IsSuccessful)
            {
                throw new BeltaroException($"Erro ao consultar informações do veículo na Clara: {response.Content ?? response.ErrorMessage}", statusCode: 412);
            }

            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        /// <summary>
        /// Envia um arquivo (multipart/form-data) para a rota da API Clara
        /// </summary>
        protected IRestResponse TransmitirArquivo(string rota, string caminhoArquivo, string tipoArquivo)
        {
            var request = CriarRequisicaoAutorizada(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddFile("file", caminhoArquivo, string.IsNullOrWhiteSpace(tipoArquivo) ? null : tipoArquivo);

            var response = new RestClient(MontaUrl(rota)) { Timeout = -1 }.Execute(request);

            if (!response.IsSuccessful)
            {
                GravarLogInformacao(ProductType.CLARA, $"POST {rota}: {(int)response.StatusCode} {response.Content ?? response.ErrorMessage}");
            }

            return response;
        }

        /// <summary>
        /// Registra no log da aplicação uma ocorrência da integração Clara
        /// </summary>
        protected void GravarLogInformacao(int origem, string mensagem)
        {
            Console.WriteLine($"[RENNOTIA Clara] empresa {CodEmpresa} revenda {CodRevenda} origem {origem}: {mensagem}");
        }

        /// <summary>
        /// Grava no SisLog a chamada feita à API Clara (corpo, cabeçalhos e resposta).
        /// </summary>
        protected void GravarLogJson(RennotiaClaraLogJsonModel log)
        {
            SisLogSingleton.GravarLogRequisicaoAsync(log.SisLogModel, log.Metodo, log.RequestHeaders, log.StatusCode, log.EndPoint, log.JsonBody, log.Conteudo, log.Severidade);
        }

        /// <summary>
        /// Cabeçalhos enviados nas chamadas à API Clara, para o log; o token não é gravado.
        /// </summary>
        protected string GetHeaders()
        {
            return JsonConvert.SerializeObject(new { Authorization = "Bearer", Accept = "application/json" });
        }

        private string MontaUrl(string rota)
        {
            if (string.IsNullOrWhiteSpace(UrlApi))
            {
                throw new BeltaroException("URL da API Clara não definida. Acesse Fábrica RENNOTIA => Parâmetros.", statusCode: 412);
            }

            return rota.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? rota : $"{UrlApi.TrimEnd('/')}/{rota.TrimStart('/')}";
        }

        private RestRequest CriarRequisicaoAutorizada(Method metodoHttp)
        {
            var request = new RestRequest(metodoHttp);
            request.AddHeader("Authorization", $"Bearer {ObterToken()}");
            request.AddHeader("Accept", "application/json");
            return request;
        }

        private string ObterToken()
        {
            var urlToken = AmbienteProducao ? ParametroClara.ClaraUrlTokenProd : ParametroClara.ClaraUrlTokenHomo;
            var clientId = AmbienteProducao ? ParametroClara.ClaraClientProd : ParametroClara.ClaraClientHomo;
            var secret = AmbienteProducao ? ParametroClara.ClaraSecretProd : ParametroClara.ClaraSecretHomo;

            if (string.IsNullOrWhiteSpace(urlToken) || string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(secret))
            {
                throw new BeltaroException("URL do token, client e secret da Clara não definidos. Acesse Fábrica RENNOTIA => Parâmetros.", statusCode: 412);
            }

            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("grant_type", "client_credentials");
            request.AddParameter("client_id", clientId);
            request.AddParameter("client_secret", secret);

            var response = new RestClient(urlToken) { Timeout = -1 }.Execute(request);

            if (!response.IsSuccessful)
            {
                GravarLogInformacao(ProductType.CLARA, $"token: {(int)response.StatusCode} {response.Content ?? response.ErrorMessage}");
                throw new BeltaroException("Erro ao obter o token de acesso da Clara.", statusCode: 412);
            }

            var token = JsonConvert.DeserializeAnonymousType(response.Content, new { access_token = string.Empty });

            return token?.access_token;
        }
    }
}
