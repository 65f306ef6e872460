/*
 * Obtains an OAuth access token by posting client credentials as form fields. GetTokenAPI checks
 * client_id first, then client_secret, and puts the first missing one into msgValidacao. Only when
 * that message is empty does it read API_NEGOCIACAO_URL for the empresa and revenda, derive the
 * token endpoint, send the request and return the deserialized response in place of the validation
 * object.
 */
using System.Collections.Generic;
using APISalesForceTokenModel;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using Requests.Modulo;
using RestSharp;

namespace APISalesForceTokenModulo
{
    public class SaleForceHyundaiTokenModulo : BaseModulo
    {

        public SaleForceZalvirioTokenModel GetTokenAPI(string client_id, string client_secret,string empresa,string revenda)
        {
            SaleForceZalvirioTokenModel resultado = new SaleForceZalvirioTokenModel();

            if(string.IsNullOrEmpty(client_id))
            {
                resultado.msgValidacao = "client_id, não informado";
            }
            else if(string.IsNullOrEmpty(client_secret))
            {
                resultado.msgValidacao = "client_secret, não informado";
            }

            if(string.IsNullOrEmpty(resultado.msgValidacao))
            {
                RequestsModulo request = new RequestsModulo();

                Dictionary<string, string> _headers = new Dictionary<string, string>();
                Dictionary<string, string> _body = new Dictionary<string, string>();
                 
                _headers.Add("Content-Type","application/x-www-form-urlencoded");
                _headers.Add("Cookie","CookieConsentPolicy=0:1; LSKey-c$CookieConsentPolicy=0:1");

                _body.Add("client_id", client_id);
                _body.Add("grant_type", "client_credentials");
                _body.Add("client_secret", client_secret);
             
                string urlNegociacao = DbContext.ExecuteScalar<string>("SELECT API_NEGOCIACAO_URL FROM  VEI_PARAMETRO p WHERE p.EMPRESA = :empresa AND p.REVENDA = :revenda", new { empresa = empresa, revenda = revenda });
              
                // A stored URL ending in salessystem/dms/Proposal__c becomes the same host ending
                // in oauth/token. A URL without that segment is used unchanged.
                IRestResponse response = request.ExecutarRequisicao(urlNegociacao.Replace("salessystem/dms/Proposal__c", "oauth/token"), RestSharp.Method.POST,_headers,_body);

                resultado = JsonConvert.DeserializeObject<SaleForceZalvirioTokenModel>(response.Content);
            }

            return resultado;
        }
    }
}
