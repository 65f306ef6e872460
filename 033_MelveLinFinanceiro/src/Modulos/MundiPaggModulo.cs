/*
 * Calls a payment gateway's order API over REST and books approved card payments in the finance
 * tables. Every gateway call goes through ExecutaRequisicao, which reads the base address from the
 * connection file, authenticates with the branch's secret key from GER_REVENDA, sends the request
 * and deserializes the JSON reply. CriaAdiantamentoCartao runs a fixed sequence. It skips an order
 * already booked, reads the branch's advance settings, opens a GER_OPERACAO record and creates the
 * advance through the accounting module. It then posts accounting and tags titles when a card
 * title exists, and adds an OFI_FORMA_PAGAMENTO row. The branch's e-mail flags are read from the
 * same GER_REVENDA row.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Text;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Mundipagg (Pagar.me) orders of the PayHub payment link: hosted checkout, order lookup, the
    /// branch's e-mail flags and the card advance booked when a payment is approved. The API's address
    /// is the [URL_MUNDIPAGG] tag of conexao.dat.
    /// </summary>
    public class MundiPaggModulo : BaseModulo
    {
        /// <summary>
        /// Key of the connection-file entry that holds the gateway base address; it is also quoted
        /// in the error raised when that entry is empty.
        /// </summary>
        public const string TagUrlMundipagg = "URL_MUNDIPAGG";

        public MundiPaggModulo() { }
        public MundiPaggModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The branch's secret key (GER_REVENDA.SECRET_KEY_PAYHUB) as a Basic authorization
        /// header: the key is the user name and the password is empty.
        /// </summary>
        private string ObterAutorizacao(int empresa, int revenda)
        {
            string query = @"SELECT SECRET_KEY_PAYHUB
                               FROM GER_REVENDA
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            string secretKey = DbContext.ExecuteScalar<string>(query, new { Empresa = empresa, Revenda = revenda });

            // A null or empty key stops here, before any HTTP call is made, so a branch without a
            // key never reaches the gateway.
            if (string.IsNullOrEmpty(secretKey))
                throw new BeltaroException("Chave de acesso do Payhub não cadastrada para a revenda.");

            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(secretKey + ":"));
        }

        /// <summary>
        /// Shared request path for both gateway calls: it resolves the address, builds a RestSharp
        /// request with the authorization and JSON headers, sends it synchronously and turns the
        /// JSON body into T. The key is read from the database on every call, so a changed key is
        /// used on the next request.
        /// </summary>
        private T ExecutaRequisicao<T>(int empresa, int revenda, string recurso, Method metodo, object corpo = null)
        {
            var url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlMundipagg);
            // A missing address is raised with code 412, before the key is read.
            if (string.IsNullOrWhiteSpace(url))
                throw new BeltaroException($"O endereço da Mundipagg não está configurado ([{TagUrlMundipagg}] no conexao.dat).", 412);

            // Every resource starts with a slash, so trimming a trailing slash from the configured
            // address keeps the join to a single slash.
            var client = new RestClient(url.TrimEnd('/') + recurso);
            client.Timeout = -1;
            var request = new RestRequest(metodo);
            request.AddHeader("Authorization", ObterAutorizacao(empresa, revenda));
            request.AddHeader("Content-Type", "application/json");

            // Only a body that is not null is serialized; the order lookup sends none.
            if (corpo != null)
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);

            // Any non-success status, including a transport failure with no response, raises an
            // error carrying the numeric status and the transport message or, when that is null,
            // the response body.
            if (!response.IsSuccessful)
                throw new BeltaroException($"Erro na comunicação com a Mundipagg: {(int)response.StatusCode} {response.ErrorMessage ?? response.Content}");

            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        public ResponseCheckoutMundipagg PagamentoCheckoutMundipagg(MundipaggRequestModel model)
        {
            // The caller's prepared order object is posted unchanged as the body; company and
            // branch only choose the key.
            return ExecutaRequisicao<ResponseCheckoutMundipagg>(model.Empresa, model.Revenda, "/orders", Method.POST, model.Requisicao);
        }

        public ResponsePedidoMundipagg ObterPedidoMundipagg(int empresa, int revenda, string id)
        {
            // The id is escaped so characters such as a slash or a question mark stay inside the
            // single path segment.
            return ExecutaRequisicao<ResponsePedidoMundipagg>(empresa, revenda, "/orders/" + Uri.EscapeDataString(id), Method.GET);
        }

        public EnvioEmailPayhub PermiteEnvioEmailPayhub(int empresa, int revenda)
        {
            // The column aliases match the EnvioEmailPayhub property names so the row maps onto
            // them.
            string query = @"SELECT ENVIA_EMAIL_APROVADO_PAYHUB EnviarEmailAprovado,
                                    ENVIA_EMAIL_REJEITADO_PAYHUB EnviarEmailRejeitado
                               FROM GER_REVENDA
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            return DbContext.Obter<EnvioEmailPayhub>(query, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Books the approved card payment as an advance (AD title) of the client through the
        /// financial web service, posts its accounting when the operation made a card title and
        /// records the payment among the service forms of payment. False when the order was
        /// already booked or no title was made.
        /// </summary>
        public bool CriaAdiantamentoCartao(CriaAdiantamentoCartaoModel dados)
        {
            // The duplicate check runs first, so a repeated approval for the same order and client
            // returns false before an operation number is consumed.
            if (ExisteAdiantamentoCartao(dados.Empresa, dados.Revenda, dados.ClienteEmissaoNF, dados.MerchantOrderId))
                return false;

            string query = @"SELECT ORIGEM_ADIANTAMENTO_PAYHUB OrigemAdiantamentoPayHub,
                                    BANCO_ADIANTAMENTO_PAYHUB BancoAdiantamentoPayHub,
                                    CONDICAO_ADIANTAMENTO_PAYHUB CondicaoAdiantamentoPayHub
                               FROM GER_REVENDA
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            // The anonymous members take the names Empresa and Revenda, matching the query
            // placeholders.
            var dadosPayHub = DbContext.Obter<DadosPayHub>(query, new { dados.Empresa, dados.Revenda });
            if (dadosPayHub == null)
                throw new BeltaroException("Parâmetros de adiantamento do Payhub não cadastrados para a revenda.");

            // The operation number is the next free value of GER_OPERACAO.OPERACAO. It is written
            // before the advance is created because the advance, the card-title lookup and the
            // accounting all key on it.
            var gerOperacao = new GerOperacaoModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Operacao = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(dados.Empresa, dados.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0),
                DtaOperacao = DateTime.Now,
                DesOperacao = "TITULO AD / CT PAGTO CARTAO PAYHUB",
                Usuario = dados.Usuario
            };
            new GerOperacaoModulo(DbContext).CriaRegistroGerOperacao(gerOperacao);
            // The same integer is reused for the advance, the card-title lookup, the accounting
            // call and the title tagging.
            int operacao = Convert.ToInt32(gerOperacao.Operacao);

            var adiantamento = new ContabilidadeModulo().CriaAdiantamentoTEF(new AdiantamentoTefModel
            {
                PEmpresa = dados.Empresa,
                PRevenda = dados.Revenda,
                POperacao = operacao,
                PCliente = dados.ClienteEmissaoNF,
                PBanco = dadosPayHub.BancoAdiantamentoPayHub,
                PUsuario = dados.Usuario,
                PNroLote = string.Empty,
                PParcelas = dados.Parcelas > 0 ? dados.Parcelas : 1,
                POrigem = new GerRevendaModulo(DbContext).RetornoQRBeltaroBuscaOrigemAdiantamento(dados.Empresa, dados.Revenda, dadosPayHub.CondicaoAdiantamentoPayHub, dadosPayHub.OrigemAdiantamentoPayHub),
                PDepartamento = dados.Departamento,
                PValor = Convert.ToDecimal(dados.Valor),
                PHistorico = $"Recebimento referente ao pagamento via cartão para o atendimento [{dados.Contato}] Pedido: [{dados.MerchantOrderId}]",
                PDataOperacao = DateTime.Now,
                POrigemCartao = dadosPayHub.OrigemAdiantamentoPayHub
            });

            // A non-zero status from the web service is raised with its own message as 412; the
            // operation record written above stays in place.
            if (!adiantamento.Status.Equals(0))
                throw new BeltaroException(adiantamento.Mensagem, null, System.Net.HttpStatusCode.PreconditionFailed);

            // No title number means nothing was booked, so neither accounting nor the payment form
            // row is written.
            if (adiantamento.pTitulo <= 0)
                return false;

            // Accounting and title tagging happen only when the operation produced a CH or CT
            // title.
            if (ExisteTituloCartao(dados.Empresa, dados.Revenda, operacao))
            {
                // The operation number is passed as both operation arguments and the new title
                // number as the last one. A non-zero accounting status returns true at once,
                // skipping the title tagging and the payment form row.
                if (new ContabilidadeModulo().LancaContabilidade(dados.Empresa, dados.Revenda, dados.Usuario, operacao, operacao, "A", "null", 0, "", 0, adiantamento.pTitulo.ToString()).status != 0)
                    return true;

                GravaPagamentoTitulo(new GravaPagamentoTituloModel
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Cliente = dados.ClienteEmissaoNF,
                    Operacao = operacao,
                    MerchantOrderId = dados.MerchantOrderId,
                    RequestId = dados.RequestId,
                    Nsu = dados.Nsu,
                    Autorizacao = dados.Autorizacao
                });
            }

            // Runs whether or not a card title was found, as long as an advance title was created.
            InsereFormaPagamento(new InsereFormaPagamentoModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = dados.Contato,
                Condicao = dadosPayHub.CondicaoAdiantamentoPayHub,
                Valor = dados.Valor,
                Titulo = adiantamento.pTitulo,
                RevendaTitulo = dados.Revenda,
                ClienteEmissaoNF = dados.ClienteEmissaoNF,
                NroOs = dados.NroOs,
                TipoOs = dados.TipoOs,
                SolicitacoesOs = dados.SolicitacoesOs
            });

            return true;
        }

        private bool ExisteAdiantamentoCartao(int empresa, int revenda, int cliente, string merchantOrderId)
        {
            // Counts AD titles of duplicate '00' for the client that carry the order id; any count
            // above zero means the order is already booked.
            string query = @"SELECT COUNT(DUPLICATA)
                               FROM FIN_TITULO
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND DUPLICATA = '00'
                                AND CLIENTE = :Cliente
                                AND TIPO = 'AD'
                                AND MERCHANT_ORDER_ID = :MerchantOrderId";

            return DbContext.ExecuteScalar<int>(query, new { Empresa = empresa, Revenda = revenda, Cliente = cliente, MerchantOrderId = merchantOrderId }) > 0;
        }

        private bool ExisteTituloCartao(int empresa, int revenda, int operacao)
        {
            string query = @"SELECT TITULO
                               FROM FIN_TITULO
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND TIPO IN ('CH', 'CT')
                                AND OPERACAO = :Operacao";

            // True when the query returns a title, that is, when at least one CH or CT title
            // exists for the operation.
            return DbContext.ObterScalar<string>(query, new { Empresa = empresa, Revenda = revenda, Operacao = operacao }) != null;
        }

        /// <summary>
        /// Tags the card and advance titles of the operation with the gateway order, request,
        /// NSU and authorization.
        /// </summary>
        private void GravaPagamentoTitulo(GravaPagamentoTituloModel dados)
        {
            string query = @"UPDATE FIN_TITULO
                                SET MERCHANT_ORDER_ID = :MerchantOrderId,
                                    REQUEST_ID = :RequestId,
                                    NSU = :Nsu,
                                    AUTORIZACAO = :Autorizacao
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CLIENTE = :Cliente
                                AND TIPO IN ('CT', 'AD')
                                AND OPERACAO = :Operacao";

            // The model itself is the parameter object, so its property names must match every
            // placeholder, including Cliente and Operacao.
            DbContext.Execute(query, dados);
        }

        /// <summary>
        /// Adds the advance to the service's payment forms under the next NRO_DIAS for the contact
        /// and condition, pointing at the advance title.
        /// </summary>
        private void InsereFormaPagamento(InsereFormaPagamentoModel dados)
        {
            // Takes the next number among the counter-1 rows: existing rows with 1 and 2 give 3,
            // and no rows give 0 + 1 = 1.
            string query = @"SELECT COALESCE(MAX(NRO_DIAS), 0) + 1
                               FROM OFI_FORMA_PAGAMENTO
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CONTATO = :Contato
                                AND CONDICAO = :Condicao
                                AND CONTADOR = 1";

            int nroDias = DbContext.ExecuteScalar<int>(query, new { dados.Empresa, dados.Revenda, dados.Contato, dados.Condicao });

            // Counter 1, duplicate '00' and origin 'P' are fixed, so this row is counted by the
            // next sequence lookup for the same contact and condition.
            query = @"INSERT INTO OFI_FORMA_PAGAMENTO
                             (EMPRESA, REVENDA, CONTATO, CONTADOR, CONDICAO, NRO_DIAS, VALOR, TITULO, DUPLICATA, REVENDA_TITULO, ORIGEM)
                      VALUES
                             (:Empresa, :Revenda, :Contato, 1, :Condicao, :NroDias, :Valor, :Titulo, '00', :RevendaTitulo, 'P')";

            // The value is rounded to two decimals before insert, so 150.456 is stored as 150.46.
            DbContext.Execute(query, new
            {
                dados.Empresa,
                dados.Revenda,
                dados.Contato,
                dados.Condicao,
                NroDias = nroDias,
                Valor = Math.Round(dados.Valor, 2),
                dados.Titulo,
                dados.RevendaTitulo
            });
        }
    }
}
