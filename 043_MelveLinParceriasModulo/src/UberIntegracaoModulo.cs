using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// Client of the Uber guest rides API for the dealerships registered in CAC_UBER. The API is
    /// reached with the product's client credentials (OAuth client_credentials) on behalf of the
    /// organisation the dealership authorised (ORG_UUID). A dealership that must run in sandbox
    /// (UberModulo's rules on its CNPJ and installation key) talks to Uber's sandbox host, where
    /// a run (runId) with simulated drivers stands in for real ones.
    /// </summary>
    public class UberIntegracaoModulo : BaseModulo
    {
        private const string UrlAutenticacao = "https://auth.uber.com/oauth/v2/";
        private const string UrlApiProducao = "https://api.uber.com/v1/guests/";
        private const string UrlApiSandbox = "https://sandbox-api.uber.com/v1/guests/";
        private const string Escopo = "guests.trips";
        private const string CabecalhoOrganizacao = "x-uber-organizationid";
        private const string CabecalhoSandboxRun = "x-uber-sandbox-runuuid";

        private readonly int _empresa;
        private readonly int _revenda;
        private readonly UberModulo _uberModulo = new UberModulo();
        private bool? _sandBoxEnvironment;
        private string _token;

        public UberIntegracaoModulo(int empresa, int revenda) : base()
        {
            _empresa = empresa;
            _revenda = revenda;
        }

        /// <summary>
        /// Whether the dealership given at construction runs against the sandbox; read once, on first use.
        /// </summary>
        public bool SandBoxEnvironment
        {
            get
            {
                if (_sandBoxEnvironment == null)
                {
                    _sandBoxEnvironment = UsaSandbox(_empresa, _revenda);
                }
                return _sandBoxEnvironment.Value;
            }
        }

        private bool UsaSandbox(int empresa, int revenda, string urlPublica = "", string urlPrivada = "")
        {
            return _uberModulo.ObtemCnpjRevenda(empresa, revenda, false, urlPublica ?? "", urlPrivada ?? "") == "desenvolvimento";
        }

        #region Comunicação

        private string ObterToken()
        {
            if (_token != null)
            {
                return _token;
            }

            var client = new RestClient(UrlAutenticacao + "token");
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("client_id", DadosSecretosModel.UberClientId);
            request.AddParameter("client_secret", DadosSecretosModel.UberClientSecret);
            request.AddParameter("grant_type", "client_credentials");
            request.AddParameter("scope", Escopo);

            IRestResponse response = client.Execute(request);
            TokenUber token = response.IsSuccessful ? JsonConvert.DeserializeObject<TokenUber>(response.Content) : null;

            if (token == null || string.IsNullOrEmpty(token.access_token))
            {
                throw new BeltaroException($"Falha na autenticação com a Uber: {response.ErrorMessage ?? response.Content}", new StackTrace(true), 412);
            }

            _token = token.access_token;
            return _token;
        }

        /// <summary>
        /// Sends one request for the dealership of codigoFilial ("empresa.revenda") with its organisation
        /// and, in sandbox, the run; an unsuccessful answer throws with Uber's message (412).
        /// </summary>
        private IRestResponse Envia(string codigoFilial, string recurso, Method metodo, object corpo, string runId, string urlPublica = "", string urlPrivada = "")
        {
            CacUberBaseModel filial = _uberModulo.TestaCodigoFilialValido(codigoFilial);
            bool sandbox = UsaSandbox(filial.Empresa, filial.Revenda, urlPublica, urlPrivada);

            var client = new RestClient(sandbox ? UrlApiSandbox : UrlApiProducao);
            var request = new RestRequest(recurso, metodo);
            request.AddHeader("Authorization", "Bearer " + ObterToken());
            request.AddHeader("Content-Type", "application/json");

            string orgUuid = _uberModulo.ObtemOrgUuid(filial.Empresa, filial.Revenda);
            if (!string.IsNullOrEmpty(orgUuid))
            {
                request.AddHeader(CabecalhoOrganizacao, orgUuid);
            }
            if (sandbox && !string.IsNullOrEmpty(runId))
            {
                request.AddHeader(CabecalhoSandboxRun, runId);
            }
            if (corpo != null)
            {
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);
            }

            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                throw new BeltaroException($"Uber: falha em {recurso} ({(int)response.StatusCode}) {response.ErrorMessage ?? response.Content}", new StackTrace(true), 412);
            }

            return response;
        }

        private T Envia<T>(string codigoFilial, string recurso, Method metodo, object corpo, string runId, string urlPublica = "", string urlPrivada = "")
        {
            IRestResponse response = Envia(codigoFilial, recurso, metodo, corpo, runId, urlPublica, urlPrivada);
            return string.IsNullOrEmpty(response.Content) ? default : JsonConvert.DeserializeObject<T>(response.Content);
        }

        private void ValidaSandbox(string codigoFilial)
        {
            CacUberBaseModel filial = _uberModulo.TestaCodigoFilialValido(codigoFilial);
            if (!UsaSandbox(filial.Empresa, filial.Revenda))
            {
                throw new BeltaroParametrosRequestInvalidos($"{codigoFilial} não está executando em SandBox; motoristas simulados só existem nesse ambiente.");
            }
        }

        private class TokenUber
        {
            public string access_token { get; set; }
        }

        #endregion

        /// <summary>
        /// Address where the dealership's Uber organisation administrator authorises the product; Uber
        /// then confirms the organisation through Parcerias/Uber/Cadastro/{empresa.revenda}/{orgUuid}.
        /// </summary>
        public string ObtemUrlAutenticacao(int empresa, int revenda)
        {
            string retorno = ContextRequest.GetServerPath() + $"Parcerias/Uber/Cadastro/{empresa}.{revenda}";
            return $"{UrlAutenticacao}authorize?client_id={Uri.EscapeDataString(DadosSecretosModel.UberClientId)}" +
                   $"&response_type=code&scope={Uri.EscapeDataString(Escopo)}" +
                   $"&redirect_uri={Uri.EscapeDataString(retorno)}&state={Uri.EscapeDataString($"{empresa}.{revenda}")}";
        }

        /// <summary>
        /// Withdraws the product's access to the organisation.
        /// </summary>
        public void RevogaAutorizacao(string orgUuid)
        {
            var client = new RestClient(UrlAutenticacao + "revoke");
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("client_id", DadosSecretosModel.UberClientId);
            request.AddParameter("client_secret", DadosSecretosModel.UberClientSecret);
            request.AddParameter("token", ObterToken());
            request.AddParameter("organization_id", orgUuid);

            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                throw new BeltaroException($"Uber: falha ao revogar a autorização ({(int)response.StatusCode}) {response.ErrorMessage ?? response.Content}", new StackTrace(true), 412);
            }
        }

        /// <summary>
        /// Products, prices and pickup times for the trip between the two points.
        /// </summary>
        public UberProductEstimateResponseModel ObtemEstimativa(UberSolicitarEstimativaModel enderecosCorrida, string codigoFilial, string runId)
        {
            return Envia<UberProductEstimateResponseModel>(codigoFilial, "trips/estimates", Method.POST, enderecosCorrida, runId);
        }

        /// <summary>
        /// Sandbox only: creates a run with one simulated driver of the product type at the pickup
        /// point, and returns the run's id to be sent as runId on the next calls.
        /// </summary>
        public string CriaMotoristaSandbox(UberSolicitarEstimativaModel enderecosCorrida, string codigoFilial, UberParentProductType tipoProduto)
        {
            ValidaSandbox(codigoFilial);

            var corpo = new UberCriaMockModel
            {
                driver_locations = new System.Collections.Generic.List<UberLocalizacaoModel> { enderecosCorrida.pickup },
                pickup_location = enderecosCorrida.pickup,
                dropoff_location = enderecosCorrida.dropoff,
                parent_product_type_id = tipoProduto.ObterDescricao()
            };

            return Envia<UberMockModel>(codigoFilial, "sandbox/run", Method.POST, corpo, null)?.run_id;
        }

        /// <summary>
        /// Sandbox only: moves the run's driver to the new state (accept, arrive, begin, drop off...).
        /// </summary>
        public UberStateChangeResponseModel MudaStatusMotorista(string runId, string codigoFilial, UberDriverState novoStatus)
        {
            ValidaSandbox(codigoFilial);

            UberMockDriversModel run = Envia<UberMockDriversModel>(codigoFilial, $"sandbox/run/{runId}", Method.GET, null, runId);
            string motorista = run?.driver_ids?.FirstOrDefault();
            if (motorista == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"Nenhum motorista simulado na execução {runId}.");
            }

            var corpo = new UberMockDriverStateModel { run_id = runId, driver_id = motorista, driver_state = novoStatus.ObterDescricao() };
            return Envia<UberStateChangeResponseModel>(codigoFilial, $"sandbox/run/{runId}/driver/{motorista}/state", Method.POST, corpo, runId);
        }

        public UberGuestTripResponseModel SolicitarCorrida(UberGuestTripRequestModel runObject, string codigoFilial, string runId)
        {
            return Envia<UberGuestTripResponseModel>(codigoFilial, "trips", Method.POST, runObject, runId);
        }

        /// <summary>
        /// Current details of a trip; the public and private URLs, when given, take part in choosing
        /// the environment as in UberModulo.
        /// </summary>
        public UberGuestTripDetailsResponseModel ConsultaCorrida(string eventId, string codigoFilial, string runId, string urlPublica = "", string urlPrivada = "")
        {
            return Envia<UberGuestTripDetailsResponseModel>(codigoFilial, $"trips/{eventId}", Method.GET, null, runId, urlPublica, urlPrivada);
        }

        /// <summary>
        /// Cancels the trip; returns Uber's answer.
        /// </summary>
        public string CancelaCorrida(string eventId, string codigoFilial, string runId)
        {
            IRestResponse response = Envia(codigoFilial, $"trips/{eventId}", Method.DELETE, null, runId);
            return string.IsNullOrEmpty(response.Content) ? $"Corrida {eventId} cancelada." : response.Content;
        }

        /// <summary>
        /// Addresses Uber suggests for the text typed.
        /// </summary>
        public UberAddressAutocompleteListModel ObterEnderecoAutocomplete(string codigoFilial, string endereco)
        {
            return Envia<UberAddressAutocompleteListModel>(codigoFilial, $"locations/autocomplete?query={Uri.EscapeDataString(endereco ?? "")}", Method.GET, null, null);
        }
    }
}
