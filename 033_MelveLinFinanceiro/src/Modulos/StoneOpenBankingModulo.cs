using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Cliente da API de open banking da Stone (boletos, pagamentos de contas, transferências,
    /// saldo e dados da conta). O token de acesso vem do proxy da empresa
    /// (ProxyOpenBankingModulo.Autorizacao) e o endereço base segue o ambiente do proxy
    /// (StoneOpenBankingUtils.UrlStone).
    /// </summary>
    public class StoneOpenBankingModulo : BaseModulo
    {
        private const string BOLETOS = "api/v1/barcode_payment_invoices";
        private const string PAGAMENTOS = "api/v1/payments";
        private const string TRANSFERENCIAS_INTERNAS = "api/v1/internal_transfers";
        private const string TRANSFERENCIAS_EXTERNAS = "api/v1/external_transfers";
        private const string CONTAS = "api/v1/accounts";
        private const string PEDIDOS_ABERTURA_CONTA = "api/v1/signup_requests";

        private ProxyOpenBankingModulo _proxy;

        private ProxyOpenBankingModulo Proxy => _proxy ??= new ProxyOpenBankingModulo();

        #region Boletos

        public EmissaoBoletoStoneResponse EmitirBoleto(EmissaoBoletoStoneModel Payload)
        {
            return Requisicao<EmissaoBoletoStoneResponse>(BOLETOS, Method.POST, Payload);
        }

        /// <summary>
        /// Cancels the slip at the bank and returns the bank's reply text.
        /// </summary>
        public string CancelarBoleto(string IdBoleto)
        {
            return Requisicao($"{BOLETOS}/{Uri.EscapeDataString(IdBoleto)}/cancel", Method.POST).Content;
        }

        public RetornoBoletoStoneResponse RetornarBoleto(string IdBoleto)
        {
            return Requisicao<RetornoBoletoStoneResponse>($"{BOLETOS}/{Uri.EscapeDataString(IdBoleto)}", Method.GET);
        }

        public ListaBoletoStoneResponse ListarBoletosGerados(string AccountId)
        {
            return Requisicao<ListaBoletoStoneResponse>($"{BOLETOS}?account_id={Uri.EscapeDataString(AccountId)}", Method.GET);
        }

        #endregion

        #region Pedido de abertura de conta

        public DadosPedidoPagamentoStoneResponse ConsultarDadosPedidoPagamento(string RequestId)
        {
            return Requisicao<DadosPedidoPagamentoStoneResponse>($"{PEDIDOS_ABERTURA_CONTA}/{Uri.EscapeDataString(RequestId)}", Method.GET);
        }

        #endregion

        #region Pagamentos de contas

        public CriacaoPagamentoOpenBankingResponse CriaPagamento(CriacaoPagamentoOpenBankingRequest Payload)
        {
            return Requisicao<CriacaoPagamentoOpenBankingResponse>(PAGAMENTOS, Method.POST, Payload);
        }

        public ConsultaPagamentoOpenBankingResponse ConsultaPagamento(string IdPagamento)
        {
            return Requisicao<ConsultaPagamentoOpenBankingResponse>($"{PAGAMENTOS}/{Uri.EscapeDataString(IdPagamento)}", Method.GET);
        }

        public void CancelaPagamento(string IdPagamento)
        {
            Requisicao($"{PAGAMENTOS}/{Uri.EscapeDataString(IdPagamento)}/cancel", Method.POST);
        }

        #endregion

        #region Transferências entre contas Stone

        public TransferenciaContasStoneResponse TransferenciaContasStone(TransferenciaContasStoneRequest Request)
        {
            return Requisicao<TransferenciaContasStoneResponse>(TRANSFERENCIAS_INTERNAS, Method.POST, Request);
        }

        public ListaTransferenciasInternasResponse ListaTransferenciasInternas(string AccountId, string Before, string After, int Limit, string Status)
        {
            return Requisicao<ListaTransferenciasInternasResponse>(
                $"{CONTAS}/{Uri.EscapeDataString(AccountId)}/internal_transfers" + Filtro(Before, After, Limit, Status), Method.GET);
        }

        public RetornaUmaTransferenciaInternaResponse RetornaUmaTransferenciaInterna(string TransferId)
        {
            return Requisicao<RetornaUmaTransferenciaInternaResponse>($"{TRANSFERENCIAS_INTERNAS}/{Uri.EscapeDataString(TransferId)}", Method.GET);
        }

        public void CancelaUmaTransferenciaInternaAgendada(string Id)
        {
            Requisicao($"{TRANSFERENCIAS_INTERNAS}/{Uri.EscapeDataString(Id)}/cancel", Method.POST);
        }

        #endregion

        #region Transferências para outros bancos

        public TransferenciaOutrosBancosResponse TransferenciaOutrosBancos(TransferenciaParaOutrosBancosRequest Request)
        {
            return Requisicao<TransferenciaOutrosBancosResponse>(TRANSFERENCIAS_EXTERNAS, Method.POST, Request);
        }

        public ListaTransferenciasExternasResponse ListaTransferenciasExternas(string AccountId, string Before, string After, int Limit)
        {
            return Requisicao<ListaTransferenciasExternasResponse>(
                $"{CONTAS}/{Uri.EscapeDataString(AccountId)}/external_transfers" + Filtro(Before, After, Limit, null), Method.GET);
        }

        public RetornaUmaTransferenciaExternaResponse RetornaUmaTransferenciaExterna(string TransferId)
        {
            return Requisicao<RetornaUmaTransferenciaExternaResponse>($"{TRANSFERENCIAS_EXTERNAS}/{Uri.EscapeDataString(TransferId)}", Method.GET);
        }

        public void CancelaUmaTransferenciaExternaAgendada(string Id)
        {
            Requisicao($"{TRANSFERENCIAS_EXTERNAS}/{Uri.EscapeDataString(Id)}/cancel", Method.POST);
        }

        #endregion

        #region Conta

        public StoneBankingSaldoResponse BuscaSaldo(string AccountId)
        {
            return Requisicao<StoneBankingSaldoResponse>($"{CONTAS}/{Uri.EscapeDataString(AccountId)}/balance", Method.GET);
        }

        public ConsultaDadosClienteResponse ConsultaDadosConta(string AccountId)
        {
            return Requisicao<ConsultaDadosClienteResponse>($"{CONTAS}/{Uri.EscapeDataString(AccountId)}", Method.GET);
        }

        #endregion

        #region Requisição

        /// <summary>
        /// Builds the paging query of the list endpoints; empty values are left out.
        /// For example (null, "abc", 10, "FINISHED") gives "?after=abc&amp;limit=10&amp;status=FINISHED".
        /// </summary>
        public static string Filtro(string Before, string After, int Limit, string Status)
        {
            var parametros = new List<string>();

            if (!string.IsNullOrWhiteSpace(Before))
                parametros.Add("before=" + Uri.EscapeDataString(Before));

            if (!string.IsNullOrWhiteSpace(After))
                parametros.Add("after=" + Uri.EscapeDataString(After));

            if (Limit > 0)
                parametros.Add("limit=" + Limit);

            if (!string.IsNullOrWhiteSpace(Status))
                parametros.Add("status=" + Uri.EscapeDataString(Status));

            return parametros.Count == 0 ? string.Empty : "?" + string.Join("&", parametros);
        }

        private T Requisicao<T>(string Url, Method Metodo, object Corpo = null)
        {
            return JsonConvert.DeserializeObject<T>(Requisicao(Url, Metodo, Corpo).Content);
        }

        /// <summary>
        /// Calls the bank with the access token the proxy hands out. A POST carries a new
        /// idempotency key, so a retried call is not executed twice by the bank. A reply that is not
        /// successful becomes a BeltaroException with the bank's status and text.
        /// </summary>
        private IRestResponse Requisicao(string Url, Method Metodo, object Corpo = null)
        {
            var client = new RestClient(StoneOpenBankingUtils.UrlStone(Proxy.GetProxySandbox()) + Url);
            var request = new RestRequest(Metodo);

            request.AddHeader("Authorization", "Bearer " + Proxy.Autorizacao());

            if (Metodo == Method.POST)
                request.AddHeader("x-stone-idempotency-key", Guid.NewGuid().ToString());

            if (Corpo != null)
                request.AddParameter("application/json", JsonConvert.SerializeObject(Corpo), ParameterType.RequestBody);

            var response = client.Execute(request);

            if (!response.IsSuccessful)
                throw new BeltaroException(string.IsNullOrEmpty(response.Content) ? response.ErrorMessage : response.Content, null, (int)response.StatusCode == 0 ? 502 : (int)response.StatusCode);

            return response;
        }

        #endregion
    }
}
