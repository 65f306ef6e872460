/*
 * Talks to an HTTP proxy for open banking and keeps the proxy login and two cached bearer tokens
 * in FIN_PROXY_OPENBANKING. The constructor loads the App settings and the stored Account for the
 * current environment into _auth, which every later step reads and mutates. Public calls go
 * through Requisicao, which by default runs Autenticar first. Autenticar calls VerificaConta to
 * make sure an account row exists, then reuses the stored proxy token until it expires or fetches
 * and saves a new one. Autorizacao caches the second token (TokenStone) the same way, while
 * admin-only calls fetch a fresh admin token on each request.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;

namespace MelveLin.Financeiro.Modulos
{
    public class ProxyOpenBankingModulo : BaseModulo
    {
        /// <summary>
        /// This field is used only for GetAmbiente, which runs a query on each call, so the
        /// environment is re-read at every lookup.
        /// </summary>
        private readonly OpenBankingModulo _stoneBankingModulo = new OpenBankingModulo();
        /// <summary>
        /// Holds the App settings and the current Account row; Autenticar, Autorizacao, CriarConta
        /// and ResetPassword replace or change this state in place.
        /// </summary>
        private readonly AuthProxy _auth;
        private const string REQUISICAO_ADMIN = "api/v1/Account";
        private const string URL_AUTHENTICATE = "api/v1/Auth/Authenticate";
        /// <summary>
        /// Environment value treated as sandbox when building the App settings; GetAmbiente also
        /// yields 0 for a null column.
        /// </summary>
        private const int HOMOLOGACAO = 0;

        /// <summary>
        /// _auth must be assigned before ResetPassword can run, because Requisicao reads _auth.App
        /// for the base URL and ResetPassword writes _auth.Account.Senha. The null check keeps the
        /// password test from throwing when GetAccount finds no row.
        /// </summary>
        public ProxyOpenBankingModulo()
        {
            _auth = new AuthProxy
            {
                App = new AutorizacaoProxyOpenBankingModel(_stoneBankingModulo.GetAmbiente() == HOMOLOGACAO),
                Account = GetAccount()
            };

            // If the stored password contains the fixed marker substring, it is replaced with a
            // generated one both on the proxy and in the table.
            if (_auth.Account != null && _auth.Account.Senha.Contains("@123456#"))
            {
                ResetPassword(_auth.Account.Usuario);
            }
        }

        public string GetProxyClientId()
        {
            return _auth.App.clientId;
        }

        public bool GetProxySandbox()
        {
            return _auth.App.isSandbox();
        }

        /// <summary>
        /// Order matters here. The proxy receives the new password first, under an admin token, and
        /// only after that request succeeds are the in-memory account and the SENHA column updated.
        /// If the request throws, the old password stays in both places.
        /// </summary>
        private void ResetPassword(string userName)
        {
            string newPassword = StoneOpenBankingUtils.GeraSenha();
            string url = $"/api/v1/Account/{userName}/Password/{newPassword}";

            Requisicao(url, Method.PATCH, null, false, true);

            _auth.Account.Senha = newPassword;

            string sql = @"UPDATE FIN_PROXY_OPENBANKING 
                                SET SENHA = :Senha
                               WHERE USUARIO = :Usuario";

            DbContext.Execute(sql, new { Usuario = userName, Senha = _auth.Account.Senha });
        }

        /// <summary>
        /// Returns the login row for the current environment; VerificaConta treats a null result as
        /// meaning no account exists yet.
        /// </summary>
        private AuthProxyModel GetAccount()
        {
            string sql = @"SELECT 
                            USUARIO AS Usuario,
                            SENHA AS Senha,
                            TOKEN_PROXY AS TokenProxy,
                            TOKEN_STONE AS TokenStone,
                            DTA_VALIDADE_PROXY AS DataExpiracaoProxy,
                            DTA_VALIDADE_STONE AS DataExpiracaoStone,
                            AMBIENTE AS Ambiente
                           FROM FIN_PROXY_OPENBANKING
                            WHERE AMBIENTE = :Ambiente";

            return DbContext.Obter<AuthProxyModel>(sql, new { Ambiente = _stoneBankingModulo.GetAmbiente() });
        }

        /// <summary>
        /// Re-reads this user's row so that tokens saved by an earlier instance or call are picked
        /// up.
        /// </summary>
        private AuthProxyModel GetAuthData(string username)
        {
            string sql = @"SELECT 
                            USUARIO AS Usuario,
                            SENHA AS Senha,
                            TOKEN_PROXY AS TokenProxy,
                            TOKEN_STONE AS TokenStone,
                            DTA_VALIDADE_PROXY AS DataExpiracaoProxy,
                            DTA_VALIDADE_STONE AS DataExpiracaoStone,
                            AMBIENTE AS Ambiente
                           FROM FIN_PROXY_OPENBANKING
                            WHERE AMBIENTE = :Ambiente
                            AND USUARIO = :Usuario";

            return DbContext.Obter<AuthProxyModel>(sql, new { Ambiente = _stoneBankingModulo.GetAmbiente(), Usuario = username });
        }

        /// <summary>
        /// Writes the in-memory tokens and both expiry dates back by USUARIO inside one
        /// transaction, sending the tokens as CLOB parameters. On any failure the transaction is
        /// rolled back and the exception is rethrown to the caller.
        /// </summary>
        private void AtualizaInfoAutenticacao()
        {
            DbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                string sql = @"UPDATE FIN_PROXY_OPENBANKING 
                            SET TOKEN_PROXY = :TokenProxy, 
                                DTA_VALIDADE_PROXY = :DataExpiracaoProxy,
                                DTA_VALIDADE_STONE = :DataExpiracaoStone,
                                TOKEN_STONE = :TokenStone
                           WHERE USUARIO = :Usuario";

                DbContext.Execute(sql, new
                {
                    _auth.Account.Usuario,
                    _auth.Account.Senha,
                    TokenProxy = new DbContextClobParameter(_auth.Account.TokenProxy),
                    TokenStone = new DbContextClobParameter(_auth.Account.TokenStone),
                    _auth.Account.DataExpiracaoProxy,
                    _auth.Account.DataExpiracaoStone,
                    _auth.Account.Ambiente
                }, transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);

                throw;
            }
        }

        /// <summary>
        /// Every GER_REVENDA row is sent as an organization, and Email is always null.
        /// </summary>
        private List<Organization> BuscaOrganizacoes()
        {
            string sql = "SELECT CNPJ as Document, RAZAO_SOCIAL as FullName, null as Email FROM GER_REVENDA";
            return DbContext.ObterLista<Organization>(sql, null);
        }

        /// <summary>
        /// Inserts _auth.Account as a new row, so Usuario must already be set. It is reached from
        /// CriarConta or from the sandbox branch of VerificaConta.
        /// </summary>
        private void InsereDadosConta()
        {
            DbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                string sql = @"INSERT INTO FIN_PROXY_OPENBANKING 
                            (USUARIO, SENHA, TOKEN_PROXY, TOKEN_STONE, DTA_VALIDADE_PROXY, DTA_VALIDADE_STONE, AMBIENTE)
                           VALUES
                            (:Usuario, :Senha, :TokenProxy, :TokenStone, :DataExpiracaoProxy, :DataExpiracaoStone, :Ambiente)";

                DbContext.Execute(sql,
                    new
                    {
                        _auth.Account.Usuario,
                        _auth.Account.Senha,
                        TokenProxy = new DbContextClobParameter(_auth.Account.TokenProxy),
                        TokenStone = new DbContextClobParameter(_auth.Account.TokenStone),
                        _auth.Account.DataExpiracaoProxy,
                        _auth.Account.DataExpiracaoStone,
                        _auth.Account.Ambiente
                    }, transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);

                throw;
            }
        }

        private void CriarConta()
        {
            string sql = "SELECT CNPJ, RAZAO_SOCIAL FROM GER_REVENDA WHERE EMPRESA = 1 AND REVENDA = 1";

            var dados = DbContext.ToDictionary(sql, null);

            // The username is the first whitespace-separated word of RAZAO_SOCIAL, trimmed and cut
            // to 5 characters, followed by the first 5 characters of CNPJ. For example, 'Auto
            // Pecas Ltda' with CNPJ '12345678000199' gives 'Auto12345', and 'Automotiva Sul' gives
            // 'Autom12345'.
            var nomeRevenda = dados["RAZAO_SOCIAL"].ToString().Split()[0];
            var cnpjRevenda = dados["CNPJ"].ToString().Substring(0, 5);
            nomeRevenda = nomeRevenda.Trim().Length > 5 ? nomeRevenda.Trim().Substring(0, 5) : nomeRevenda.Trim();

            var proxy = new CreateAccountProxyModel
            {
                Admin = false,
                App = _auth.App,
                BusinessArea = "AUTOMOTIVO",
                Email = $"contato@revenda.example",
                Enabled = true,
                Password = StoneOpenBankingUtils.GeraSenha(),
                UserName = $"{nomeRevenda}{cnpjRevenda}",
                Organizations = BuscaOrganizacoes()
            };

            // The request is sent with an admin token. Requisicao returns null only when this
            // admin POST gets a 409 Conflict; any other failure throws.
            var response = Requisicao(REQUISICAO_ADMIN, Method.POST, proxy, false, true);

            // The account is held in memory with the generated password before any database write
            // happens.
            _auth.Account = new AuthProxyModel
            {
                Usuario = proxy.UserName,
                Senha = proxy.Password,
                Ambiente = _stoneBankingModulo.GetAmbiente()
            };

            // On Conflict, the generated password was not registered by this call, so
            // ResetPassword sets a new one and overwrites Senha before the row is inserted.
            if (response == null)
            {
                ResetPassword(proxy.UserName);
            }

            InsereDadosConta();
        }

        /// <summary>
        /// Acts only when no account row was loaded. Outside sandbox it registers a remote account
        /// through CriarConta; in sandbox it only inserts a local row built by
        /// AuthProxyModel(false, HOMOLOGACAO).
        /// </summary>
        private void VerificaConta()
        {
            if (!_auth.App.isSandbox())
            {
                if (_auth.Account == null)
                {
                    CriarConta();
                }
            }
            else
            {
                if (_auth.Account == null)
                {
                    _auth.Account = new AuthProxyModel(false, HOMOLOGACAO);

                    InsereDadosConta();
                }
            }
        }

        /// <summary>
        /// The timestamp is taken before the token request, so the stored expiry counts from when
        /// the token was asked for.
        /// </summary>
        private void Autenticar()
        {
            DateTime date = DateTime.Now;
            VerificaConta();

            AuthProxyModel lastInfo = GetAuthData(_auth.Account.Usuario);

            // A cached proxy token is reused while now is before its saved expiry. The database
            // row then replaces _auth.Account as a whole, including TokenStone and its expiry.
            if (lastInfo != null && lastInfo.DataExpiracaoProxy.HasValue && date < lastInfo.DataExpiracaoProxy.Value)
            {
                _auth.Account = lastInfo;
                return;
            }

            // Passing authenticate false keeps Requisicao from calling Autenticar again, which
            // would otherwise recurse.
            var response = JsonConvert.DeserializeObject<TokenProxyResponse>(Requisicao(URL_AUTHENTICATE, Method.POST, new BaseAuth
            {
                Usuario = _auth.Account.Usuario,
                Senha = _auth.Account.Senha
            }, false, false).Content);

            _auth.Account.TokenProxy = response.Token;
            // The expiry is set one minute early: an Expiracao of 3600 received at 10:00:00 is
            // stored as 10:59:00.
            _auth.Account.DataExpiracaoProxy = date.AddSeconds(response.Expiracao).AddMinutes(-1);

            AtualizaInfoAutenticacao();
        }

        /// <summary>
        /// Admin credentials come from BaseAuth(true, environment), and a new admin token is
        /// fetched on every call with nothing cached.
        /// </summary>
        private string BuscaTokenAdmin()
        {
            var response = JsonConvert.DeserializeObject<TokenProxyResponse>(Requisicao(URL_AUTHENTICATE, Method.POST, new BaseAuth(true, _stoneBankingModulo.GetAmbiente()), false, false).Content);
            return response.Token;
        }

        /// <summary>
        /// The base URL depends on the sandbox flag. With authenticate (the default), the user's
        /// proxy token is attached via Autenticar; otherwise admin attaches a fresh admin token.
        /// With both false, no Authorization header is sent, which is how the login calls
        /// themselves are made.
        /// </summary>
        private IRestResponse Requisicao(string url, Method metodo, object proxy = null, bool authenticate = true, bool admin = false)
        {
            var _client = new RestClient(StoneOpenBankingUtils.UrlProxy(_auth.App.isSandbox()) + url);
            RestRequest _request = new RestRequest(metodo);
            _client.Timeout = -1;

            if (authenticate)
            {
                Autenticar();
                _request.AddHeader("Authorization", "Bearer " + _auth.Account.TokenProxy);
            }
            else if (admin)
            {
                string token = BuscaTokenAdmin();
                _request.AddHeader("Authorization", "Bearer " + token);
            }

            // A JSON body is added only when proxy is non-null.
            if (proxy != null)
                _request.AddParameter("application/json", JsonConvert.SerializeObject(proxy), ParameterType.RequestBody);

            var response = _client.Execute(_request);

            // Any unsuccessful status throws with the response body as the message. The one
            // exception is a Conflict on the admin POST to REQUISICAO_ADMIN, which returns null so
            // CriarConta can handle it.
            if (!response.IsSuccessful)
            {
                if (url == REQUISICAO_ADMIN && response.StatusCode == HttpStatusCode.Conflict && admin)
                {
                    return null;
                }

                throw new Exception(response.Content);
            }

            return response;
        }

        /// <summary>
        /// The response content is JSON wrapped inside a JSON string, so removing every backslash
        /// and then the outer quotes unwraps it. For example, "{\"id\":\"7\"}" becomes {"id":"7"},
        /// whose id is returned.
        /// </summary>
        public string CriacaoConta(CriacaoContaProxyOpenBankingModel model)
        {
            var response = Requisicao("OpenBanking/create/account", Method.POST, model).Content.Replace("\\", "");
            response = response.Substring(1, response.Length - 2);
            return JsonConvert.DeserializeObject<CriacaoContaResponse>(response).id;
        }

        public string ConsentimentoCliente()
        {
            var response = Requisicao("OpenBanking/consent?clientId=" + _auth.App.clientId + "&redirectUri=" + _auth.App.redirectUri, Method.GET).Content;
            // Drops the first and last characters, which are the quotes around the returned
            // string; no backslashes are removed here.
            response = response.Substring(1, response.Length - 2);
            return response;
        }

        /// <summary>
        /// Works like Autenticar but for TokenStone. The token is reused while now is before
        /// DataExpiracaoStone; otherwise it is fetched, its expiry is stored one minute early, and
        /// the row is saved. Because Requisicao runs Autenticar, a fresh proxy token may be saved
        /// first.
        /// </summary>
        public string Autorizacao()
        {
            string url = $"api/v1/AuthOpenBanking/Authorize";
            DateTime date = DateTime.Now;
            VerificaConta();

            AuthProxyModel lastInfo = GetAuthData(_auth.Account.Usuario);

            if (lastInfo != null && lastInfo.DataExpiracaoStone.HasValue)
            {
                if (date < lastInfo.DataExpiracaoStone.Value)
                {
                    _auth.Account = lastInfo;
                    return lastInfo.TokenStone;
                }
            }

            var response = Requisicao(url, Method.GET).Content.Replace("\\", "");
            response = response.Substring(1, response.Length - 2);

            AutorizacaoProxyOpenBankingResponse autorizacao = JsonConvert.DeserializeObject<AutorizacaoProxyOpenBankingResponse>(response);
            _auth.Account.TokenStone = autorizacao.AccessToken;
            _auth.Account.DataExpiracaoStone = date.AddSeconds(autorizacao.ExpiresIn).AddMinutes(-1);
            AtualizaInfoAutenticacao();

            return autorizacao.AccessToken;
        }

        /// <summary>
        /// Returns the raw response; failures throw from Requisicao.
        /// </summary>
        public IRestResponse BuscaContasConsentimento()
        {
            string url = $"api/v1/AuthOpenBanking/Accounts";
            return Requisicao(url, Method.GET);
        }
    }
}
