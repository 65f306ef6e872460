/*
 * Talks over HTTP to an external payment-link service for one company and branch. BuscaDadosPayhub
 * reads the connection row that the other calls need: its authorization address feeds
 * BuscaAutenticacaoPayhub. The token from that call, together with the query address, then feeds
 * BuscaPagamentoPayhub, so the calls must run in that order. Every failure is raised as an
 * exception that carries the reply or transport error text, from missing configuration to a
 * non-success HTTP reply. The e-mail method builds an HTML body and hands the sending to the
 * branch module.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Text;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Interface with the Payhub payment link: connection data of the dealership (GER_REVENDA),
    /// authentication, payment query and the e-mail to the customer.
    /// </summary>
    public partial class PecInterfacePayhub : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the base constructor.
        /// </summary>
        public PecInterfacePayhub() : this(null) { }

        public PecInterfacePayhub(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// User, password and the authorization, send and query addresses of the dealership.
        /// </summary>
        public TPayDadosConexaoModel BuscaDadosPayhub(DadosIdentificacaoAtendimentoModel dadosAtendimento)
        {
            const string sql = @"SELECT gr.USR_PAYHUB as Usuario,
                                        gr.PWD_PAYHUB as Senha,
                                        gr.URL_CREDENCIAL_PAYHUB as UrlAutorizacao,
                                        gr.URL_ENVIO_PAGTO_PAYHUB as UrlEnvio,
                                        gr.URL_BUSCA_PAGTO_PAYHUB as UrlBusca
                                   FROM GER_REVENDA gr
                                  WHERE gr.EMPRESA = :Empresa
                                    AND gr.REVENDA = :Revenda";

            var dadosConexao = DbContext.Obter<TPayDadosConexaoModel>(sql, new { dadosAtendimento.Empresa, dadosAtendimento.Revenda });

            // Only the user and the authorization address are checked here. The password and the
            // send and query addresses can still be empty.
            if (dadosConexao == null || string.IsNullOrWhiteSpace(dadosConexao.Usuario) || string.IsNullOrWhiteSpace(dadosConexao.UrlAutorizacao))
            {
                throw new BeltaroException("Dados de acesso ao Payhub não configurados na revenda.");
            }

            return dadosConexao;
        }

        /// <summary>
        /// Asks the authorization address for an access token (client credentials, user and
        /// password of the dealership in Basic authentication).
        /// </summary>
        public TPayTokenModel BuscaAutenticacaoPayhub(StatusEnvioPayhubModel statusEnvio, TPayDadosConexaoModel dadosConexao)
        {
            var client = new RestClient(dadosConexao.UrlAutorizacao);
            var request = new RestRequest(Method.POST);
            // Basic credentials are "user:password" encoded as UTF-8 and then Base64, as the HTTP
            // Basic scheme requires.
            var credencial = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{dadosConexao.Usuario}:{dadosConexao.Senha}"));

            request.AddHeader("Authorization", "Basic " + credencial);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            // A form-encoded grant_type of client_credentials asks for a token for the application
            // itself, with no interactive user login.
            request.AddParameter("grant_type", "client_credentials");

            var response = client.Execute(request);
            // A non-success reply is not parsed, so the token stays null and the check below
            // throws. A successful body with no access token also throws.
            TPayTokenModel token = response.IsSuccessful ? JsonConvert.DeserializeObject<TPayTokenModel>(response.Content) : null;

            if (token == null || string.IsNullOrEmpty(token.TokenAcesso))
            {
                // The message holds the status, work order and service type from statusEnvio, then
                // the transport error or, when there is none, the raw response body.
                throw new BeltaroException($"{statusEnvio.Status}: falha na autenticação do Payhub (OS {statusEnvio.NumeroOS}, tipo {statusEnvio.TipoServicoOS}). {response.ErrorMessage ?? response.Content}");
            }

            return token;
        }

        /// <summary>
        /// Queries the payment of the order at the query address of the dealership.
        /// </summary>
        public TPayConsultaPagamentoModel BuscaPagamentoPayhub(ConsultaPayhubModel consulta, string orderNumber, TPayTokenModel token, string urlBusca)
        {
            // The order number is added as the last path segment. Trimming a trailing slash avoids
            // a double slash: ".../pagamentos/" with 123 becomes ".../pagamentos/123".
            var client = new RestClient(urlBusca.TrimEnd('/') + "/" + orderNumber);
            var request = new RestRequest(Method.GET);

            // The token type from the authorization reply comes before the token, with Bearer used
            // when the reply had no type.
            request.AddHeader("Authorization", $"{token.TipoDeToken ?? "Bearer"} {token.TokenAcesso}");
            request.AddHeader("Content-Type", "application/json");

            var response = client.Execute(request);
            // The body is parsed even when the status is an error, so an error reply in the same
            // JSON shape can supply its error list to the message below.
            TPayConsultaPagamentoModel retorno = string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject<TPayConsultaPagamentoModel>(response.Content);

            if (!response.IsSuccessful || retorno == null)
            {
                // Parsed service errors are joined as "code - description" separated by "; ".
                // Otherwise the transport error or the raw body is used.
                string erros = retorno?.Erros == null ? (response.ErrorMessage ?? response.Content) : string.Join("; ", retorno.Erros.ConvertAll(e => $"{e.CodigoDoErro} - {e.Descricao}"));
                throw new BeltaroException($"Falha ao consultar o pagamento {orderNumber} no Payhub (contato {consulta.Contato}, tipo {consulta.TipoServicoOS}): {erros}");
            }

            return retorno;
        }

        /// <summary>
        /// Sends the customer the e-mail of the payment; returns the reply of the mail sender
        /// ("Email enviado" on success).
        /// </summary>
        public string EnviaEmailPayhub(string emailCliente, string nomeCliente, DadosIdentificacaoAtendimentoModel dadosAtendimento, string tipoEmail, long contato, string linkPagamento, string statusPagamento)
        {
            string assunto = $"Pagamento do atendimento {contato}";
            var corpo = new StringBuilder();

            // The greeting uses a generic form when the name is null or empty.
            corpo.Append(string.IsNullOrEmpty(nomeCliente) ? "Prezado cliente," : $"Prezado(a) {nomeCliente},");
            corpo.Append("<br/><br/>");

            // Type "R" sends only the payment status. Any other type sends the link as an HTML
            // anchor and adds the status on a new line when one is given.
            if (tipoEmail == "R")
            {
                corpo.Append($"O pagamento do atendimento {contato}: {statusPagamento}");
            }
            else
            {
                corpo.Append($"Segue o link para o pagamento do atendimento {contato}: <a href=\"{linkPagamento}\">{linkPagamento}</a>");
                if (!string.IsNullOrEmpty(statusPagamento))
                {
                    corpo.Append("<br/>" + statusPagamento);
                }
            }

            // The message goes out through a new GerRevendaModulo for the attendance's company and
            // branch, and its reply string is returned as is.
            return new GerRevendaModulo().EnviaEmail(dadosAtendimento.Empresa, dadosAtendimento.Revenda, emailCliente, assunto, corpo.ToString());
        }
    }
}
