/*
 * Fetches an access token from the manufacturer's token endpoint for each configured dealer and
 * publishes it through the shared AccessTokenModel. DealerModulo waits on
 * AccessTokenModel.WaitForToken and then reads that token. The constructor reads the company
 * number and the dealer list from the config file. GetAuthenticationTokenAccess then loads each
 * dealer's app credentials from PRIRALOR_PARAMETROS_DEALER and makes one request per dealer,
 * reusing a single HttpClient.
 */
using System.Text.Json;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Fabrica.PRIRALOR.Modulo.Config;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    public class AuthenticationModulo: BaseModulo
    {   
        public readonly static object _lock = new object();
        public int EmpresaParam {get; private set;}
        public List<int> RevendaParams {get; private set;}
        private readonly string _tabela = "PRIRALOR_PARAMETROS_DEALER";
        
        /// <summary>
        /// EMPRESA is read as one int and REVENDA as a list, and that list sets how many token
        /// requests are made.
        /// </summary>
        public AuthenticationModulo()
        {
            var configDat = new ReadConfigDat(); 
            EmpresaParam = configDat.GetParameter<int>("EMPRESA");
            RevendaParams = configDat.GetParameter<List<int>>("REVENDA");
        }
        
        /// <summary>
        /// The company is always EmpresaParam, so only credential rows of the configured company
        /// can be returned.
        /// </summary>
        private async Task<DealerParametersModel> GetDealerBanco(int revenda){
            var query = $@"
                SELECT 
                    EMPRESA AS Empresa,
                    REVENDA AS Revenda,
                    APP_ID AS AppId,
                    APP_SECRET AS AppSecret,
                    ORG_CODE AS OrgCode,
                    ORG_NAME AS OrgName,
                    ORG_CLASS AS OrgClass,
                    REGISTER_TAX_NO AS RegisterTaxNo,
                    UPPER_ORG_CODE AS UpperOrgCode
                FROM {_tabela} WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            return  await DbContext.QueryFirstAsync<DealerParametersModel>(
                    query,
                    new {empresa = EmpresaParam, revenda = revenda}
            );
        }

        public async Task<ResponseModel<AccessTokenModelApi>> GetAuthenticationTokenAccess(){
            ResponseModel<AccessTokenModelApi> responseModel = new ResponseModel<AccessTokenModelApi>();

            var client = new HttpClient();

            // Every pass overwrites the same responseModel, so the returned result reflects only
            // the last dealer handled. With an empty REVENDA list the loop does not run and a
            // default ResponseModel comes back.
            foreach (int revenda in RevendaParams)
            {
                var dealerCredentials = await GetDealerBanco(revenda);

                if(dealerCredentials != null && dealerCredentials.AppId != null && dealerCredentials.AppSecret != null){            
                    var apiUrl = $"https://crm-pre.automaker.example/api/open_api/get_token?appId={dealerCredentials.AppId}&appSecret={dealerCredentials.AppSecret}";
                    var requestMessage = new HttpRequestMessage(HttpMethod.Get, apiUrl);

                    var response = await client.SendAsync(requestMessage);

                    var responseBody =  await response.Content.ReadAsStringAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        responseModel.Message = "Error in API.";
                        responseModel.Success = false;
                        responseModel.Code = response.StatusCode;
                        responseModel.ResponseError = null;
                    }
                    else
                    {
                        try{
                            var responseModelData =  JsonSerializer.Deserialize<ResponseModelApi<AccessTokenModelApi>>(responseBody);
                            // Each successful dealer replaces the shared token, so after two
                            // successes the second dealer's token is in effect. A body without a
                            // data object makes reading AccessToken throw, and the catch reports
                            // the failure.
                            AccessTokenModel.SetAccessToken(responseModelData?.DataInformation.AccessToken);

                            responseModel.Message = "Autenticação realizada.";
                            responseModel.Success = true;
                            responseModel.Code = response.StatusCode;
                            responseModel.ResponseError = null;
                        }catch{
                            responseModel.Message = "Autenticação falhou.";
                            responseModel.Success = false;
                            responseModel.Code = response.StatusCode;
                        }
                    }

                }else{
                    // A dealer with no row or no AppId/AppSecret ends the loop at once, so later
                    // dealers get no request, and Success and Code keep what an earlier pass set.
                    responseModel.Message = "Parâmetros de autenticação não encontrados.";
                    return responseModel;
                }
                
            }

            return responseModel;
        }
    }
}
