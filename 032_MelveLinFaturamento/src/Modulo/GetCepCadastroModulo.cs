/*
 * Looks up the address for a postal code through an external REST service. The service's access
 * token and its expiry are kept in FAT_PARAMETRO per empresa and revenda. GetCepCadastro first
 * asks VerificaToken whether the stored token is still current. If it is not, SolicitaToken
 * fetches a new one and UpdateParametrosToken writes it back before the lookup request is sent.
 * The reads and writes of FAT_PARAMETRO use the caller's transaction when one is given.
 */
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using MelveLin.DTO.Models.Geral;
using System.Globalization;
using MelveLin.ExceptionManager;
using RestSharp;
using System.Net;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Faturamento.GetCep;

namespace MelveLin.Faturamento.Modulo
{
    public class GetCepCadastroModulo : BaseModulo
    {
        /// <summary>
        /// Built over the module's own DbContext, so error logs written by VerificaToken go through
        /// the same context.
        /// </summary>
        private FuncoesGerais _funcoesGerais { get;set; }
        public GetCepCadastroModulo() : this(null)
        {
            _funcoesGerais = new FuncoesGerais(DbContext);
        }
        public GetCepCadastroModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            _funcoesGerais = new FuncoesGerais(DbContext);
        }


        public GetCepModel GetCepCadastro(string cep, int empresa, int revenda, System.Data.IDbTransaction transaction = null)
        {
            // Hyphens are stripped, so a code such as 12345-678 is sent as 12345678; other
            // characters are left unchanged.
            if (cep.Contains('-'))
            {
                cep = cep.Replace("-", "");
            }

            // DateTime.Now is the moment compared with the stored expiry, so a token whose expiry
            // is earlier than now is replaced before the lookup.
            var statusToken = VerificaToken(DateTime.Now, empresa, revenda, transaction);
            string accessToken;

            if (statusToken.Valido)
            {
                accessToken = statusToken.Token;
            }

            else
            {
                var reqToken = SolicitaToken();
                UpdateParametrosToken(reqToken, empresa, revenda, transaction);
                accessToken = reqToken.token;
            }

            var clientGetCep = new RestClient();
            var reqGetCep = new RestRequest($"https://getcep.example/v1/cep/" + cep, Method.GET);
            reqGetCep.Parameters.Clear();
            reqGetCep.AddHeader("Content-Type", "application/json");
            // The token is sent as the raw Authorization value, without a scheme prefix.
            reqGetCep.AddHeader("Authorization", accessToken);
            IRestResponse respGetCep = clientGetCep.Execute(reqGetCep);

            if (!respGetCep.IsSuccessful)
            {
                // A 404 from the service is reported with status 412 and a message naming the
                // code; any other failure keeps the service's status and uses the response body as
                // the message.
                if(respGetCep.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new BeltaroException($"Cep [ {cep} ] não encontrado. Serviço: ( '/getcep.example/v1/cep/' )", null, 412);
                }
                
                throw new BeltaroException(respGetCep.Content, null, (int)respGetCep.StatusCode);
            }

            var result = JsonConvert.DeserializeObject<GetCepModel>(respGetCep.Content);
            // A new model is returned with only linxcep copied from the deserialized response.
            return new GetCepModel { linxcep = result.linxcep };
        }

        private void UpdateParametrosToken(ResponseGetTokenModel reqToken, int empresa, int revenda, System.Data.IDbTransaction transaction = null)
        {
            // The exp text from the token response must match this invariant English day, month
            // and time pattern; otherwise ParseExact throws and FAT_PARAMETRO is not updated.
            CultureInfo provider = CultureInfo.InvariantCulture;
            string format = "ddd, dd MMM yyyy HH:mm:ss GMT";
            DateTime dt = DateTime.ParseExact(string.Format(reqToken.exp, ("ddd, dd MMM yyyy HH':'mm':'ss 'GMT'", provider)), format, provider);


            // Only the FAT_PARAMETRO row for this empresa and revenda is changed; if none exists
            // the token is not stored, and the next call reads no row and requests another.
            var query =
                        @"UPDATE 
                                FAT_PARAMETRO
                            SET 
                                TOKEN = :token, DTA_VALIDADE_TOKEN = :data
                            WHERE 
                                EMPRESA = :empresa
                            AND
                                REVENDA = :revenda";

            DbContext.Execute(query, new { 
                empresa = empresa,
                revenda= revenda,
                token = reqToken.token,
                data = dt,
            }, transaction);
        }

        private FatParametrosTokenModel VerificaToken(DateTime validade, int empresa, int revenda, System.Data.IDbTransaction transaction)
        {
            var query =
                @"SELECT 
                                   FP.UTILIZA_INTEGRACAO_GETCEP as UtilizaIntegracao, FP.TOKEN as Token,
                                   FP.DTA_VALIDADE_TOKEN as DataValidade
                            FROM 
                                   FAT_PARAMETRO FP 
                            WHERE 
                                   FP.EMPRESA = :empresa 
                            AND 
                                   FP.REVENDA = :revenda";

            // dto is null when no parameter row exists; reading dto.DataValidade then throws
            // inside the try, and the catch turns that into an invalid result.
            var dto = DbContext.Obter<FatParametrosTokenModel>(query, new { empresa = empresa, revenda = revenda}, transaction);

            try
            {
                // The token is invalid when now is later than the stored expiry or the token is
                // empty; an expiry exactly equal to now still counts as valid.
                if (DateTime.Compare(validade, dto.DataValidade) > 0 || string.IsNullOrEmpty(dto.Token))
                {
                    dto.Valido = false;
                    return dto;
                }
                else
                {
                    dto.Valido = true;
                    return dto;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and answered with a fresh model marked invalid, so the
                // caller requests a new token instead of failing here.
                _funcoesGerais.GravaLogErro(empresa, revenda, "Erro ao Carregar FAT_PARAMETRO ( TOKEN, UTILIZA_INTEGRACAO_GETCEP, DTA_VALIDADE_TOKEN", "GetCepCadastro", e.Message, null, null);

                dto = new FatParametrosTokenModel();
                dto.Valido = false;
                return dto;
            }
        }

        private ResponseGetTokenModel SolicitaToken()
        {
            var clientToken = new RestClient();
            var reqToken = new RestRequest($"https://getcep.example/v1/auth", Method.POST);
            // The request body is an empty GetTokenModel serialized as JSON.
            var content = new GetTokenModel { };
            reqToken.Parameters.Clear();
            reqToken.AddHeader("Content-Type", "application/json");
            reqToken.AddJsonBody(content);
            IRestResponse respToken = clientToken.Execute(reqToken);
            // A failed token request stops the lookup with the service's status and body, before
            // any database write happens.
            if (!respToken.IsSuccessful)
            {
                throw new BeltaroException(respToken.Content, null, (int)respToken.StatusCode);
            }
            return JsonConvert.DeserializeObject<ResponseGetTokenModel>(respToken.Content);
        }
    }
}
