/*
 * Connects local customer records to a remote HTTP API. It can look up a customer, register one
 * built from database rows, download sync packages of customers, close a sync cycle and confirm an
 * anonymisation. Each public call loads the registration record for a company and dealer pair,
 * builds a URL from it and sends a bearer token from GetToken. GetToken reuses a token valid for
 * more than an hour, then the newest stored token, and only otherwise authenticates again and
 * saves the result. Outcomes are written back to FAT_CLIENTE and GER_CADASTRO_RESHOP. Non-success
 * HTTP responses become a BeltaroException carrying the reason phrase.
 */
namespace MelveLin.Geral.Modulo
{
    using MelveLin.Infra.Modulos;
    using MelveLin.Infra;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Results.Geral;
    using System.Net.Http;
    using MelveLin.DTO.Requests.Geral;
    using MelveLin.Utils.CNPComponentes;
    using Newtonsoft.Json;
    using MelveLin.ExceptionManager;
    using System.Diagnostics;
    using System;
    using System.Collections.Generic;
    using MelveLin.DTO.Models;
    using RestSharp;
    using System.Web;
    using Microsoft.AspNetCore.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using QRCoder;
    using System.Drawing.Imaging;
    using Microsoft.IdentityModel.Tokens;
    using System.Security.Claims;
    using System.Reflection;
    using MelveLin.Geral.Modulos;

    public class GerReshopModulo : BaseModulo
    {
        /// <summary>
        /// Stores both remote identifiers for a local customer. CadastraCliente calls it only after
        /// a successful registration that returned a new positive id.
        /// </summary>
        private void AtualizaIdReshop(int Cliente, int IdReshop, int CustomerInfoId)
        {
            string sql = @"UPDATE FAT_CLIENTE SET ID_RESHOP = :IdReshop, CUSTOMER_ID_RESHOP = :CustomerInfoId WHERE CLIENTE = :Cliente";
            DbContext.Execute(sql, new { Cliente, IdReshop, CustomerInfoId });
        }

        /// <summary>
        /// Called from GetSyncPackages when the registration record had no ClientId, saving the one
        /// issued by the API.
        /// </summary>
        private void AtualizaClientId(string ClientId, int TenantId)
        {
            string sql = @"UPDATE GER_CADASTRO_RESHOP SET CLIENT_ID = :ClientId WHERE TENANT_ID = :TenantId";
            DbContext.Execute(sql, new { ClientId, TenantId });
        }

        /// <summary>
        /// Receives the DateLastSync reported by the API at the end of a sync in EndSyncPackage.
        /// </summary>
        public void AtualizaDataSync(DateTime DtaLastSync, int TenantId)
        {
            string sql = @"UPDATE GER_CADASTRO_RESHOP SET DTA_SINCRONIZACAO = :DtaLastSync WHERE TENANT_ID = :TenantId";
            DbContext.Execute(sql, new { DtaLastSync, TenantId });
        }

        /// <summary>
        /// Fetches a package file with the same bearer token as the API calls and returns its body
        /// as text for the caller to deserialize.
        /// </summary>
        private async System.Threading.Tasks.Task<string> DownloadFileFromUrl(string Url, GerCadastroReshopModel Cadastro)
        {
            HttpClient _request = new HttpClient();
            _request.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetToken(Cadastro));
            HttpResponseMessage response = await _request.GetAsync(Url);
            if (!response.IsSuccessStatusCode)
            {
                _request.Dispose();
                throw new BeltaroException(response.ReasonPhrase, new StackTrace(true));
            }
            string content = await response.Content.ReadAsStringAsync();
            _request.Dispose();
            return content;
        }
        private async System.Threading.Tasks.Task<ReshopSyncPackageResult> GetSyncPackages(GerCadastroReshopModel Cadastro)
        {
            UriBuilder uriBuilder = new UriBuilder(Cadastro.GetUrlReshop() + "/api/Integration/SyncPackage");
            // A port of -1 makes UriBuilder leave the port out of the built URL, so the scheme's
            // default port is used.
            uriBuilder.Port = -1;
            // Parsing the existing query and calling ToString again URL-encodes the trimmed
            // ClientId into the query string.
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["ClientId"] = Cadastro.ClientId?.Trim();
            uriBuilder.Query = query.ToString();
            string Url = uriBuilder.ToString();

            using (HttpClient _request = new HttpClient())
            {
                _request.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetToken(Cadastro));
                HttpResponseMessage response = await _request.GetAsync(Url);
                if (response.IsSuccessStatusCode)
                {
                    var packagesResult = JsonConvert.DeserializeObject<ReshopSyncPackageResult>(await response.Content.ReadAsStringAsync());
                    // Only a record without a ClientId takes the one returned by the API. A
                    // missing TenantId is written as 0.
                    if (string.IsNullOrEmpty(Cadastro.ClientId))
                    {
                        this.AtualizaClientId(packagesResult.ClientId, Cadastro.TenantId.GetValueOrDefault(0));
                    }
                    return packagesResult;
                }
                else
                {
                    throw new BeltaroException(response.ReasonPhrase, new StackTrace(true));
                }
            }
        }

        private void AtualizaDataModificacao(int Cliente, DateTime? DataModificacao)
        {
            // A null date leaves the stored modification date untouched.
            if (DataModificacao != null)
            {
                string sql = @"UPDATE FAT_CLIENTE SET DTA_ULTIMA_ALTERACAO = :DataModificacao WHERE CLIENTE = :Cliente";
                DbContext.Execute(sql, new { Cliente, DataModificacao });
            }
        }


        /// <summary>
        /// These wrappers create a new helper or module instance on every call and forward to it,
        /// so they keep no state of their own.
        /// </summary>
        private async System.Threading.Tasks.Task<GerReshopAuthModelResponse> GetAuth(GerCadastroReshopModel Credentials) =>
            await new ReshopModuloUtils().GetAuth(Credentials);

        private void AtribuiTenantId(GerCadastroReshopModel Registro) => new ReshopModuloUtils().AtribuiTenantId(Registro);

        private void AtualizaToken(GerCadastroReshopModel Registro, bool AtualizaTodos = false) =>
            new ReshopModuloUtils().AtualizaToken(Registro, AtualizaTodos);

        private GerCadastroReshopModel ObterCadastroReshop(int Empresa, int Revenda) => new GerCadastroReshopModulo().ObterCadastroReshop(Empresa, Revenda);

        /// <summary>
        /// Returns the stored token with the latest expiry for this tenant and login, or null. A
        /// negative TenantId skips the query, and GetToken passes -1 when the record has none.
        /// Because of ORDER BY ... DESC, results[0] is the row that expires last.
        /// </summary>
        private GerCadastroReshopModel GetUltimoToken(int TenantId, string Email)
        {
            if (TenantId >= 0)
            {
                string SQL = @"SELECT DTA_VALIDADE_TOKEN AS TokenExpirationDate, TOKEN AS Token FROM GER_CADASTRO_RESHOP 
								WHERE TENANT_ID = :TenantId AND LOGIN = :Email AND TOKEN IS NOT NULL ORDER BY DTA_VALIDADE_TOKEN DESC";
                var results = DbContext.Query<GerCadastroReshopModel>(SQL, new { TenantId, Email });
                if (results != null && results.Count > 0)
                {
                    return results[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses a token in three steps. With an expiry 90 minutes ahead, TotalHours is 1.5 and
        /// the in-memory token is reused. At 30 minutes (0.5) the newest stored token is tried
        /// next. If that one also expires within the hour, or the record has no expiry at all, a
        /// new token is requested.
        /// </summary>
        private async System.Threading.Tasks.Task<string> GetToken(GerCadastroReshopModel Cadastro)
        {
            if (Cadastro.TokenExpirationDate != null)
            {
                DateTime expirationDate = (DateTime)Cadastro.TokenExpirationDate;
                var totalHours = expirationDate.Subtract(DateTime.Now);
                //if the token expires in more than 1 hour
                if (totalHours.TotalHours > 1)
                {
                    return Cadastro.Token;
                }
                else
                {
                    GerCadastroReshopModel existingToken = GetUltimoToken(Cadastro.TenantId ?? -1, Cadastro.Email);

                    if (existingToken != null && !string.IsNullOrEmpty(existingToken.Token))
                    {
                        // Another stored row may hold a fresher token than this record. It is
                        // copied into the record and persisted, without the AtualizaTodos flag.
                        expirationDate = existingToken.TokenExpirationDate.Value;
                        totalHours = expirationDate.Subtract(DateTime.Now);
                        //if the token expires in more than 1 hour
                        if (totalHours.TotalHours > 1)
                        {
                            Cadastro.Token = existingToken.Token;
                            Cadastro.TokenExpirationDate = existingToken.TokenExpirationDate;
                            this.AtualizaToken(Cadastro);
                            return existingToken.Token;
                        }
                    }
                }
            }

            GerReshopAuthModelResponse tokenData = await this.GetAuth(Cadastro);

            // The tenant from the authentication response is assigned only when the record had
            // none, so an existing TenantId is never replaced.
            if (Cadastro.TenantId is null)
            {
                Cadastro.TenantId = tokenData.TenantId;
                this.AtribuiTenantId(Cadastro);
            }
            Cadastro.Token = tokenData.access_token;
            Cadastro.TokenExpirationDate = tokenData.ExpiresDateTime;
            // A freshly issued token is saved with the second argument set to true, unlike the
            // reuse path above.
            this.AtualizaToken(Cadastro, true);

            return tokenData.access_token;
        }
        /// <summary>
        /// Turns local codes into text. SEXO 'M' or 'F' becomes Masculino or Feminino. ESTADO_CIVIL
        /// 1 becomes Solteiro, 2, 3, 4 and 8 become Casado, 6 and 7 become Divorciado, and 5
        /// becomes Viuvo; any other code yields NULL. The home e-mail is used unless it is null or
        /// empty, in which case the work e-mail is used. The inner join returns a row only for
        /// customers present in FAT_PESSOA_FISICA.
        /// </summary>
        private string GetSelectCliente()
        {
            return @"SELECT CAST(FPF.CPF AS VARCHAR(11)) AS Documento,FC.ID_RESHOP AS Id,
								FC.NOME AS Nome,FPF.IDENTIDADE AS Documento2,FPF.DTA_NASCIMENTO AS DataNascimento,
								CASE 
									WHEN FPF.SEXO = 'M' THEN 'Masculino' 
									WHEN FPF.SEXO = 'F' THEN 'Feminino' END AS Sexo,
								CASE
									WHEN FPF.ESTADO_CIVIL = 1 THEN 'Solteiro' 
									WHEN FPF.ESTADO_CIVIL in (2,3,4,8) THEN 'Casado' 
									WHEN FPF.ESTADO_CIVIL in (6,7) THEN 'Divorciado'
									WHEN FPF.ESTADO_CIVIL = 5 THEN 'Viuvo' END AS EstadoCivil,
								FPF.PROFISSAO AS Profissao, 
								FC.FACEBOOK AS Facebook, FC.INSTAGRAM AS Instagram, FC.TWITTER AS Twitter, FC.LINKEDIN AS Linkedin,
								CASE 
									WHEN (FC.E_MAIL_CASA IS NULL OR FC.E_MAIL_CASA = '') THEN FC.E_MAIL_TRABALHO 
									WHEN (FC.E_MAIL_CASA is not null) THEN FC.E_MAIL_CASA END Email,	
								FC.CELULAR AS TelefoneCelular,	
								FC.DDD_CELULAR AS DddCelular,	
								FC.TELEFONE AS Telefone, 
								FC.DDD_TELEFONE AS DddTelefone,								
								FC.UF_ENTREGA AS UfEntrega,
								FC.LOGRADOURO_ENTREGA AS LogradouroEntrega,
								FC.NUMERO_ENTREGA AS NumeroEntrega,
								FC.CEP_ENTREGA AS CepEntrega,
								FC.BAIRRO_ENTREGA AS BairroEntrega,
								FC.MUNICIPIO_ENTREGA AS CidadeEntrega,
								FC.COMPLEMENTO_ENTREGA AS ComplementoEntrega,
								FC.NOME_PAIS AS Pais,
								FC.UF_COBRANCA AS UfCobranca,
								FC.LOGRADOURO_COBRANCA AS LogradouroCobranca,
								FC.NUMERO_COBRANCA AS NumeroCobranca,
								FC.CEP_COBRANCA AS CepCobranca,
								FC.BAIRRO_COBRANCA AS BairroCobranca,
								FC.MUNICIPIO_COBRANCA AS CidadeCobranca,
								FC.COMPLEMENTO_COBRANCA AS ComplementoCobranca
						FROM FAT_CLIENTE FC 
						INNER JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
						WHERE FC.CLIENTE = :Cliente";
        }

        private ReshopCadastraClientePayload GetClienteReshop(int Cliente)
        {
            ClienteReshopModel Model = DbContext.QueryFirst<ClienteReshopModel>(this.GetSelectCliente(), new { Cliente });
            // A customer flagged 'S' is refused with status 412 before anything is built. A null
            // flag counts as 'N'.
            if (Model.Anonimizado.GetValueOrDefault('N') == 'S')
            {
                throw new BeltaroException("Dados do cliente não serão enviados para o reshop, pois ele está anonimizado.", statusCode: 412);
            }
            // Documento is left-padded with zeros to 11 characters, so "1234567890" becomes
            // "01234567890". Id carries any remote id already stored, which CadastraCliente later
            // checks.
            ReshopCadastraClientePayload req = new ReshopCadastraClientePayload()
            {
                DataNascimento = Model.DataNascimento,
                Documento = Model.Documento.PadLeft(11, '0'),
                Documento2 = Model.Documento2,
                EstadoCivil = Model.EstadoCivil,
                Nome = Model.Nome,
                Sexo = Model.Sexo,
                Profissao = Model.Profissao,
                Id = Model.Id,
            };

            // Both addresses, delivery then billing, are always added, even when their columns are
            // empty. Pais is shared by both.
            req.Enderecos.Add(new EnderecoResultModel
            {
                Bairro = Model.BairroEntrega,
                Cidade = Model.CidadeEntrega,
                Cep = Model.CepEntrega,
                Numero = Model.NumeroEntrega.ToString(),
                Pais = Model.Pais,
                Uf = Model.UfEntrega,
                Logradouro = Model.LogradouroEntrega,
                AddressName = "ENDEREÇO ENTREGA",
                Complemento = Model.ComplementoEntrega
            });

            req.Enderecos.Add(new EnderecoResultModel
            {
                Bairro = Model.BairroCobranca,
                Cidade = Model.CidadeCobranca,
                Cep = Model.CepCobranca,
                Numero = Model.NumeroCobranca.ToString(),
                Pais = Model.Pais,
                Uf = Model.UfCobranca,
                Logradouro = Model.LogradouroCobranca,
                AddressName = "ENDEREÇO COBRANÇA",
                Complemento = Model.ComplementoCobranca
            });

            // Both phone numbers are always sent. E-mail and social networks below are added only
            // when they are non-empty.
            req.Telefones.Add(new TelefoneResultModel { TipoTelefone = TelefonesResult.Celular, Ddd = Model.DddCelular, Telefone = Model.TelefoneCelular });
            req.Telefones.Add(new TelefoneResultModel { TipoTelefone = TelefonesResult.Residencial, Ddd = Model.DddTelefone, Telefone = Model.Telefone });
            if (!String.IsNullOrEmpty(Model.Email))
                req.Redes.Add(new RedeResultModel { TipoRede = RedesResultEnum.Email, Endereco = Model.Email });
            if (!String.IsNullOrEmpty(Model.Instagram))
                req.Redes.Add(new RedeResultModel { TipoRede = RedesResultEnum.Instagram, Endereco = Model.Instagram });
            if (!String.IsNullOrEmpty(Model.Facebook))
                req.Redes.Add(new RedeResultModel { TipoRede = RedesResultEnum.Facebook, Endereco = Model.Facebook });
            if (!String.IsNullOrEmpty(Model.Twitter))
                req.Redes.Add(new RedeResultModel { TipoRede = RedesResultEnum.Twitter, Endereco = Model.Twitter });
            if (!String.IsNullOrEmpty(Model.Linkedin))
                req.Redes.Add(new RedeResultModel { TipoRede = RedesResultEnum.Linkedin, Endereco = Model.Linkedin });

            return req;
        }

        /// <summary>
        /// Pads documentoFidelidade to 11 digits, then turns each non-null public property of the
        /// payload into a query parameter named after that property. Booleans are lowercased
        /// ("True" becomes "true") and empty strings are skipped. A registered customer is
        /// returned, and an unregistered one raises an exception.
        /// </summary>
        public async System.Threading.Tasks.Task<ReshopConsultaClienteResult> ConsultaCliente(int Empresa, int Revenda, ReshopConsultaClientePayload Payload)
        {
            GerCadastroReshopModel cadastro = this.ObterCadastroReshop(Empresa, Revenda);

            string Url = cadastro.GetUrlReshop() + "/api/Fidelidade/ConsultaCliente";
            HttpClient _request = new HttpClient();
            Payload.documentoFidelidade = Payload.documentoFidelidade.PadLeft(11, '0');

            UriBuilder uriBuilder = new UriBuilder(Url);
            uriBuilder.Port = -1;
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            foreach (var propInfo in Payload.GetType().GetProperties())
            {
                var valorPropriedade = propInfo.GetValue(Payload);
                if (valorPropriedade != null)
                {
                    var valorParametro = valorPropriedade.ToString();
                    if (propInfo.GetValue(Payload).GetType() == typeof(bool))
                    {
                        valorParametro = valorParametro.ToLower();
                    }
                    if (!string.IsNullOrEmpty(valorParametro))
                        query[propInfo.Name] = valorParametro;
                }
            }
            uriBuilder.Query = query.ToString();
            Url = uriBuilder.ToString();


            _request.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetToken(cadastro));
            HttpResponseMessage response = await _request.GetAsync(Url);
            _request.Dispose();

            if (response.IsSuccessStatusCode)
            {
                var cliente = JsonConvert.DeserializeObject<ReshopConsultaClienteResult>(await response.Content.ReadAsStringAsync());
                // ClienteCadastrado arrives as text. bool.Parse accepts "true" or "false" in any
                // case and throws FormatException for anything else.
                if (bool.Parse(cliente.ClienteCadastrado))
                {
                    return cliente;
                }
                else
                {
                    throw new BeltaroException("Cliente não cadastrado.", new StackTrace(true));
                }
            }
            else
            {
                throw new BeltaroException(response.ReasonPhrase, new StackTrace(true));
            }

        }

        /// <summary>
        /// Builds the registration body from the local database through GetClienteReshop, adds the
        /// store code from the request and posts it as JSON. The anonymised-customer check
        /// therefore runs before any HTTP call.
        /// </summary>
        public async System.Threading.Tasks.Task<ReshopCadastraClienteResult> CadastraCliente(ReshopCadastraClienteRequest Payload)
        {
            GerCadastroReshopModel cadastro = this.ObterCadastroReshop(Payload.Empresa, Payload.Revenda);
            string Url = cadastro.GetUrlReshop() + "/api/Fidelidade/CadastraCliente";
            ReshopCadastraClientePayload clienteReshop = this.GetClienteReshop(Payload.CodigoCliente);
            clienteReshop.CodigoLoja = Payload.CodigoLoja;

            HttpClient _request = new HttpClient();
            _request.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetToken(cadastro));
            StringContent content = new StringContent(JsonConvert.SerializeObject(clienteReshop), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await _request.PostAsync(Url, content);
            _request.Dispose();

            if (response.IsSuccessStatusCode)
            {
                var cliente = JsonConvert.DeserializeObject<ReshopCadastraClienteResult>(await response.Content.ReadAsStringAsync());

                // An HTTP success can still carry Resultado false. In that case the API's own
                // message is raised.
                if (cliente.Resultado)
                {
                    // The returned id is stored only when the customer had no remote id yet and
                    // the API returned a positive one. CustomerInfoId falls back to 0 when it
                    // cannot be converted.
                    if (clienteReshop.Id is null && cliente.Id > 0)
                        this.AtualizaIdReshop(Payload.CodigoCliente, cliente.Id, cliente.CustomerInfoId.ToInt32OrDefault(0));
                    return cliente;
                }
                else
                {
                    throw new BeltaroException(cliente.Mensagem, new StackTrace(true));
                }
            }
            else
            {
                throw new BeltaroException(response.ReasonPhrase, new StackTrace(true));
            }

        }

        /// <summary>
        /// Packages are sorted by ascending Id, so files are downloaded one after another in that
        /// order. Only downloads with at least one customer are kept. A null package result returns
        /// null rather than an empty list, so callers must handle both.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ReshopSyncPackageClienteResultModel>> GetCustomerFromPackages(int Empresa, int Revenda)
        {
            List<ReshopSyncPackageClienteResultModel> ListaClientes = new List<ReshopSyncPackageClienteResultModel>();

            var Tenant = ObterCadastroReshop(Empresa, Revenda);
            ReshopSyncPackageResult package = await GetSyncPackages(Tenant);

            if (package == null)
                return null;


            package.Packages.Sort((ReshopPackageResultModel A, ReshopPackageResultModel B) =>
            {
                return A.Id.CompareTo(B.Id);
            });


            foreach (var p in package.Packages)
            {
                ReshopSyncPackageClienteResultModel Result =
                    JsonConvert.DeserializeObject<ReshopSyncPackageClienteResultModel>(await DownloadFileFromUrl(p.Url, Tenant));
                if (Result?.Clientes?.Count > 0)
                {
                    ListaClientes.Add(Result);
                }

            }
            return ListaClientes;
        }

        public async System.Threading.Tasks.Task EndSyncPackage(int Empresa, int Revenda)
        {
            GerCadastroReshopModel Cadastro = this.ObterCadastroReshop(Empresa, Revenda);

            string Url = Cadastro.GetUrlReshop() + "/api/Integration/EndSyncPackage";
            // Without a ClientId there is no sync cycle to close, so the method returns without
            // contacting the API or updating the sync date.
            if (string.IsNullOrEmpty(Cadastro.ClientId))
            {
                return;
            }
            using (HttpClient _request = new HttpClient())
            {
                var req = new HttpRequestMessage(HttpMethod.Post, Url);
                req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await GetToken(Cadastro));

                // Unlike the other calls, this one sends ClientId as a form-encoded body rather
                // than in the query string or as JSON.
                req.Content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "ClientId", Cadastro.ClientId }
                });
                HttpResponseMessage response = await _request.SendAsync(req);
                if (response.IsSuccessStatusCode)
                {
                    var retornoSync = JsonConvert.DeserializeObject<EndSyncPackageResultModel>(await response.Content.ReadAsStringAsync());
                    this.AtualizaDataSync(retornoSync.DateLastSync, Cadastro.TenantId.GetValueOrDefault(0));
                }
                else
                {
                    throw new BeltaroException(response.ReasonPhrase, new StackTrace(true));
                }
            }
        }


        public async System.Threading.Tasks.Task ConfirmAnonymization(AnonimizacaoRequest Payload, int Empresa, int Revenda)
        {
            GerCadastroReshopModel cadastro = this.ObterCadastroReshop(Empresa, Revenda);
            string Url = cadastro.GetUrlReshop() + "/api/Integration/ConfirmAnonymization";
            HttpClient _request = new HttpClient();
            // Authenticates like the other calls, then posts the anonymisation payload as JSON.
            // The method returns once the post completes.
            _request.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetToken(cadastro));
            StringContent content = new StringContent(JsonConvert.SerializeObject(Payload), Encoding.UTF8, "application/json");
            await _request.PostAsync(Url, content);
        }
    }
}
