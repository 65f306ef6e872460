using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        private const string PARAMETRO_MUVSTOK_PLR_API = "Favor verificar os dados do PLR API Muvstok para o Código Grupo Empresa [{0}] e Código Empresa [{1}]. \nEm Fábrica > Parâmetros, aba 'PLR API Muvstok.'";

        // Column of the title type in the FIN_TITULO alias FT used by the credit queries.
        private const string ALIAS_ATRIBUTO_FT_TIPO = "FT.TIPO";

        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        private readonly FinParametroModulo finParametroModulo = new FinParametroModulo();

        /// <summary>
        /// Kind of a monitor log line: R is a record of the run, E an error.
        /// </summary>
        public enum EnumAcaoExecutada
        {
            R,
            E
        }

        public RenIntegracaoPlrApiApplicationModulo()
        {
            renParametroModulo = new RenParametroModulo(DbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            renLimiteCreditoModulo = new RenLimiteCreditoModulo(DbContext);
            pecPedidoModulo = new PecPedidoModulo(DbContext);
            pecPrecoCustoModulo = new PecPrecoCustoModulo(DbContext);
            movimentaItemModulo = new MovimentaItemModulo(DbContext);
            moduloFuncoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);
            cacContatoModulo = new CacContatoModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
        }

        // codes made out: no file shows them; set to the Muvstok API's paths
        /// <summary>
        /// Path of each operation on the PLR API (after UrlBaseComunicacaoPlrApi).
        /// </summary>
        private static readonly Dictionary<EnumListaOperacoesRenaultPlrApi, string> RotasPlrApi = new Dictionary<EnumListaOperacoesRenaultPlrApi, string>
        {
            { EnumListaOperacoesRenaultPlrApi.Token, "api/token" },
            { EnumListaOperacoesRenaultPlrApi.CargaInicial, "api/carga-inicial" },
            { EnumListaOperacoesRenaultPlrApi.CargaAnalise, "api/carga-analise" },
            { EnumListaOperacoesRenaultPlrApi.CargaNotas, "api/carga-notas" },
            { EnumListaOperacoesRenaultPlrApi.CargaVeiculo, "api/carga-veiculos" },
            { EnumListaOperacoesRenaultPlrApi.CargaOrdemServico, "api/carga-ordens-servico" },
            { EnumListaOperacoesRenaultPlrApi.CargaLimiteCredito, "api/carga-limite-credito" },
            { EnumListaOperacoesRenaultPlrApi.PedidoExportar, "api/pedidos-exportar" },
            { EnumListaOperacoesRenaultPlrApi.PedidoExportarRealocacao, "api/transferencias-exportar" }
        };

        /// <summary>
        /// Dealership payment type (FAT_CONDICAO_PAGAMENTO.TIPO_PAGTO) to the Muvstok payment condition and billing
        /// type. No file shows the Muvstok codes, so the map is empty and every type is sent as it is (see
        /// MapCondicaoPagamento).
        /// </summary>
        private static readonly Dictionary<string, (string condicaoPagamento, string derivativoFaturamento)> DicCondicaoPagamento = new Dictionary<string, (string condicaoPagamento, string derivativoFaturamento)>();

        /// <summary>
        /// Calls the PLR API for the operation: a token is taken with the user and password of the settings, then the
        /// body (as JSON, POST) or, without a body, the url parameters (GET) go to the operation's path. With
        /// GravaLogPlrApi 'S' each call is written to the monitor. An answer that is not a success throws with the
        /// content the API returned; a success is read into T.
        /// </summary>
        private async Task<T> EnvioPlrApi<T>(object corpo, RenParametroModel parametros, int operacao, Dictionary<string, string> urlParameters = null)
        {
            var client = new RestClient(parametros.UrlBaseComunicacaoPlrApi);

            var requestToken = new RestRequest(RotasPlrApi[EnumListaOperacoesRenaultPlrApi.Token], Method.POST);
            requestToken.AddParameter("application/json", JsonConvert.SerializeObject(new PlrApiAutenticacaoModel { User = parametros.UsuarioPlrApi, Password = parametros.SenhaPlrApi }), ParameterType.RequestBody);
            IRestResponse responseToken = await client.ExecuteAsync(requestToken);
            var token = responseToken.IsSuccessful ? JsonConvert.DeserializeObject<PlrApiTokenModel>(responseToken.Content)?.Token : null;
            if (string.IsNullOrEmpty(token))
            {
                throw new BeltaroException($"Não foi possível obter o token do PLR API: {responseToken.StatusCode} {responseToken.Content}");
            }

            var request = new RestRequest(RotasPlrApi[(EnumListaOperacoesRenaultPlrApi)operacao], corpo == null ? Method.GET : Method.POST);
            request.AddHeader("Authorization", "Bearer " + token);
            string jsonBody = null;
            if (corpo != null)
            {
                jsonBody = JsonConvert.SerializeObject(corpo);
                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            }
            if (urlParameters != null)
            {
                foreach (var parametro in urlParameters)
                {
                    request.AddQueryParameter(parametro.Key, parametro.Value);
                }
            }

            IRestResponse response = await client.ExecuteAsync(request);

            if (parametros.GravaLogPlrApi == 'S')
            {
                GravarMonitorLogs(new PlrApiMonitorLogModel
                {
                    TipoLog = EnumAcaoExecutada.R.ToString(),
                    Operacao = operacao,
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Descricao = "Requisição PLR API",
                    UrlApiExecutada = client.BuildUri(request).ToString(),
                    JsonBody = jsonBody,
                    Content = response.Content,
                    StatusCode = (int)response.StatusCode
                }, true, token);
            }

            if (!response.IsSuccessful)
            {
                throw new BeltaroException($"Erro no envio ao PLR API: {(int)response.StatusCode} {response.Content}");
            }

            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        /// <summary>
        /// Every empresa/revenda with the PLR API switched on in REN_PARAMETRO.
        /// </summary>
        public async Task<List<RenParametroModel>> RetornaEmpresasRevendasPlrApiAtivo()
        {
            return await renParametroModulo.RetornaEmpresasRevendasPlrApiAtivo();
        }

        /// <summary>
        /// Settings of the empresa/revenda for the PLR API; without the communication data
        /// (url, user and password) the processes cannot run.
        /// </summary>
        private RenParametroModel RetornaPlrApiParametros(int empresa, int revenda)
        {
            var parametros = renParametroModulo.ObterRenParametro(empresa, revenda);

            if (parametros == null
                || string.IsNullOrWhiteSpace(parametros.UrlBaseComunicacaoPlrApi)
                || string.IsNullOrWhiteSpace(parametros.UsuarioPlrApi)
                || string.IsNullOrWhiteSpace(parametros.SenhaPlrApi))
            {
                throw new BeltaroException(string.Format(PARAMETRO_PLR_API, empresa, revenda));
            }

            return parametros;
        }

        /// <summary>
        /// Settings of the empresa/revenda that the Muvstok group and branch ids point to.
        /// </summary>
        private RenParametroModel RetornaPlrApiParametrosByMuvstokId(int codigoGrupoEmpresa, int codigoEmpresa)
        {
            return renParametroModulo.ObterRenParametroByMuvstokId(codigoGrupoEmpresa, codigoEmpresa)
                ?? throw new BeltaroException(string.Format(PARAMETRO_MUVSTOK_PLR_API, codigoGrupoEmpresa, codigoEmpresa));
        }

        /// <summary>
        /// Writes one line of the PLR API monitor in the system log (process RenaultPlrApi, the
        /// operation of the load). With requisicao the line carries the call made to the API (url,
        /// body, answer and status); with an exception it is written as an error, and an E line without one with the
        /// error severity.
        /// </summary>
        public void GravarMonitorLogs(PlrApiMonitorLogModel monitor, bool requisicao = false, string token = "", Exception excecao = null)
        {
            var sisLogModel = new SisLogBaseModel
            {
                Empresa = monitor.Empresa,
                Revenda = monitor.Revenda,
                Processo = EnumListaProcessos.RenaultPlrApi,
                Operacao = monitor.Operacao,
                Descricao = monitor.Descricao
            };

            if (excecao != null)
            {
                SisLogSingleton.GravarLogExcecaoAsync(sisLogModel, excecao);
                return;
            }

            if (requisicao)
            {
                var headers = new Dictionary<string, string> { { "Authorization", "Bearer " + token } };
                SisLogSingleton.GravarLogRequisicaoAsync(sisLogModel, Method.POST, headers, monitor.StatusCode, monitor.UrlApiExecutada,
                    monitor.JsonBody?.ToString(), monitor.Content);
                return;
            }

            SisLogSingleton.GravarLogAsync(sisLogModel, monitor.TipoLog == EnumAcaoExecutada.E.ToString() ? EnumListaSeveridades.Erro : EnumListaSeveridades.Notificacao);
        }
    }
}
