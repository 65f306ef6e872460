/*
 * Keeps the local dealer table aligned with the manufacturer's organisation list and with
 * credentials entered locally. The constructor resolves the dealer endpoint through ApiUrlModulo
 * and reads company and dealer numbers from the config file. GetDealerInformationFromPRIRALOR
 * waits for the token published by AuthenticationModulo, fetches child organisations, updates
 * matching rows in one transaction and returns the whole table. The other methods read one row or
 * all rows, or write credentials. Each write commits its transaction before the row is read back
 * outside it.
 */
using System.Dynamic;
using System.Net;
using System.Text.Json;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Fabrica.PRIRALOR.Modulo.Config;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    /// <summary>
    /// Pulls child organisations from the manufacturer, mirrors their details into
    /// PRIRALOR_PARAMETROS_DEALER, and maintains dealer credential rows.
    /// </summary>
    public class DealerModulo: BaseModulo
    {
        /// <summary>
        /// This is a token snapshot taken at construction. GetDealerInformationFromPRIRALOR reads
        /// the token again after waiting, so a token set later still reaches its requests.
        /// </summary>
        private readonly AccessTokenModel accessToken = AccessTokenModel.GetAccessToken();
        private readonly string _tabela = "PRIRALOR_PARAMETROS_DEALER";  
        /// <summary>
        /// Resolved once from the row with code DEALER. GetUrl returns an empty string when that
        /// row or its URL is missing, and that empty string becomes the request URI.
        /// </summary>
        private readonly string APIURL;
        private readonly string language = "pt-BR";
        public int EmpresaParam {get; private set;}
        public List<int> RevendaParams {get; private set;}

        public DealerModulo()
        {
            var apiUrlModulo = new ApiUrlModulo();
            var configDat = new ReadConfigDat(); 
            
            APIURL = apiUrlModulo.GetUrl("DEALER");
            EmpresaParam = configDat.GetParameter<int>("EMPRESA");
            RevendaParams = configDat.GetParameter<List<int>>("REVENDA");
        }

        /// <summary>
        /// Success is true whenever the API answered with a success status and the organisation
        /// count is not zero, even if the database save failed. In that case the message carries
        /// the database error and DataInformation stays null.
        /// </summary>
        public async Task<ResponseModel<List<DealerParametersModel>>> GetDealerInformationFromPRIRALOR(){
            var responseModel = new ResponseModel<List<DealerParametersModel>>();

            var client = new HttpClient();

            // Obtém o token de autenticação (espera que um token esteja disponível)
            await AccessTokenModel.WaitForToken();

            // Passando o token para as chamadas
            var headstoken = AccessTokenModel.GetAccessToken()?.Token;
            // The token is sent as the bare Authorization value, with no scheme prefix.
            client.DefaultRequestHeaders.Add("Authorization", headstoken);
            client.DefaultRequestHeaders.Add("Accept-Language", language);

            var requestMessage = new HttpRequestMessage(HttpMethod.Get, APIURL ?? "");

            // Errors while sending or reading the body happen before the try below, so they
            // propagate to the caller instead of becoming a response model.
            var response = await client.SendAsync(requestMessage);

            var responseBody = await response.Content.ReadAsStringAsync();


            try{

                var responseModelData = JsonSerializer.Deserialize<ResponseModelApi<DealerModelAPI>>(responseBody);

                // When DataInformation is null the chained Count yields null, and null is not
                // equal to 0, so a successful empty response still enters here. The inner null
                // check then skips the loop, but the commit and full-table read still run.
                if (response.IsSuccessStatusCode && responseModelData?.DataInformation?.ChildOrg.Count != 0)
                {                    
                    var transaction = DbContext.BeginTrasaction();

                    try{
                        if(responseModelData?.DataInformation != null){
                            // Only organisations already stored under their ORG_CODE are updated.
                            // An organisation without a local row is skipped, because this method
                            // inserts nothing.
                            foreach(var dealerInfo in responseModelData.DataInformation.ChildOrg){
                                var query = $@"
                                    SELECT COUNT(*) FROM {_tabela} WHERE ORG_CODE = :orgCode";
                                
                                // The count and the update share the transaction, so both see the
                                // same uncommitted state.
                                if(await DbContext.ExecuteScalarAsync<int>(query, new {orgCode = dealerInfo.OrgCode}, transaction) != 0){
                                    var updateQuery = $@"UPDATE {_tabela} SET ORG_CLASS = :orgClass, ORG_NAME = :orgName, REGISTER_TAX_NO = :registerTax, UPPER_ORG_CODE = :upperOrgCode WHERE ORG_CODE = :orgCode";
                                    DbContext.Execute(updateQuery, new{
                                        orgClass = dealerInfo.OrgClass, 
                                        orgName = dealerInfo.OrgName,
                                        registerTax = dealerInfo.RegisterTaxNo,
                                        upperOrgCode = dealerInfo.UpperOrgCode,
                                        orgCode = dealerInfo.OrgCode
                                    }, transaction);
                                }
                            }
                        }

                        DbContext.CommitTransaction(transaction);

                        var queryConsult = $@"
                            SELECT 
                                EMPRESA AS Empresa,
                                REVENDA AS Revenda,
                                APP_ID AS AppId,
                                APP_SECRET AS AppSecret,
                                ORG_CODE AS OrgCode,
                                ORG_NAME AS OrgName,
                                ORG_CLASS AS OrgClass,
                                REGISTER_TAX_NO AS RegisterTaxNo,
                                UPPER_ORG_CODE AS UpperOrgCode,
                                PRIRALOR_DEALER_CODE AS DealerCode FROM {_tabela}";

                        // This reads every row of the table after the commit, not only the
                        // configured company or the organisations just returned.
                        var updatedData = DbContext.ObterLista<DealerParametersModel>(queryConsult);
                        responseModel.DataInformation = updatedData;
                        responseModel.Message = "Listagem de Dealers encontrada.";
                        
                    }catch(Exception all){
                        // A failed save is rolled back as a whole, so either every matching
                        // organisation is updated or none is. Success is still set to true below.
                        DbContext.RollbackTransaction(transaction);
                        responseModel.Message =$"Listagem de Dealers encontrada. Falha ao salvar no banco de dados: {all.Message}";
                    }
                    
                    responseModel.Success =  true;
                    responseModel.Code = response.StatusCode;
                    responseModel.ResponseError = null;
                }
                else{
                    responseModel.Message = "Listagem de Dealers não encontrada.";
                    responseModel.Success =  false;
                    responseModel.Code = response.StatusCode;
                    // On failure the raw body is parsed into a dynamic object for the caller. A
                    // body that is not JSON throws here, and the outer catch replaces the message
                    // with the parser's error.
                    responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(responseBody);
                } 
            }catch(Exception exception){
                // Only Message is set here, so Success and Code keep their default values.
                responseModel.Message = exception.Message;
            }

            return responseModel;
        }

        /// <summary>
        /// Company and dealer come from the caller as strings and are bound as query parameters.
        /// The configured EmpresaParam plays no part here.
        /// </summary>
        public async Task<DealerParametersModel> GetDealerInformation(string empresaParam, string revendaParam){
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
                    UPPER_ORG_CODE AS UpperOrgCode,
                    PRIRALOR_DEALER_CODE AS DealerCode
                FROM {_tabela} WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            var queryResult = await DbContext.QueryFirstAsync<DealerParametersModel>(
                query,
                new { empresa = empresaParam, revenda = revendaParam }
            );

            return queryResult;
        }

        public async Task<ResponseModel<List<DealerParametersModel>>> GetListDealerInformation(){
            var responseModel = new ResponseModel<List<DealerParametersModel>>();

            try{
                var queryConsult = $@"
                    SELECT 
                        EMPRESA AS Empresa,
                        REVENDA AS Revenda,
                        APP_ID AS AppId,
                        APP_SECRET AS AppSecret,
                        ORG_CODE AS OrgCode,
                        ORG_NAME AS OrgName,
                        ORG_CLASS AS OrgClass,
                        REGISTER_TAX_NO AS RegisterTaxNo,
                        UPPER_ORG_CODE AS UpperOrgCode,
                        PRIRALOR_DEALER_CODE AS DealerCode
                    FROM {_tabela}";

                var result = await DbContext.ObterListaAsync<DealerParametersModel>(queryConsult);

                responseModel.DataInformation = result;
                responseModel.Message = "Listagem de Dealers encontrada.";
                responseModel.Success =  true;
                responseModel.Code = HttpStatusCode.OK;
                responseModel.ResponseError = null;
            }
            catch(Exception exception){
                // Any database error becomes a 500 response whose message embeds the full
                // exception text.
                responseModel.Message = $"Listagem de Dealers não encontrada. {exception}";
                responseModel.Success =  false;
                responseModel.Code =  HttpStatusCode.InternalServerError;
                responseModel.ResponseError =  null;
            }
            return responseModel;
        }

        /// <summary>
        /// The path depends on whether the credentials' ORG_CODE is already stored. If it is not,
        /// the row for the EMPRESA/REVENDA pair is inserted or updated and then reread by ORG_CODE.
        /// If it is, the row written and reread is the one matching EMPRESA/REVENDA, which need not
        /// be the row that holds that ORG_CODE.
        /// </summary>
        public async Task<ResponseModel<DealerParametersModel>> UpdateDealerInformation(DealerCredenciaisModel credenciais){
            var responseModel = new ResponseModel<DealerParametersModel>();

            var checkDealer = $@"SELECT COUNT(*) FROM {_tabela} WHERE ORG_CODE = :orgCode";

            // This existence check runs before any transaction is opened, so it is not part of the
            // write that follows.
            if (await DbContext.ExecuteScalarAsync<int>(checkDealer, new { orgCode = credenciais.OrgCode }) == 0) { 

                var transaction = DbContext.BeginTrasaction();

                try 
                {                   
                    var query = $@"SELECT COUNT(*) FROM {_tabela} bpd WHERE EMPRESA = :empresa AND REVENDA = :revenda";
                    var existingCount = await DbContext.ExecuteScalarAsync<int>(query, new { empresa = credenciais.Empresa, revenda = credenciais.Revenda }, transaction);

                    string requestCommit = "";

                    // For example, Empresa 1 and Revenda 2 with no row give an INSERT. If a 1/2
                    // row exists with another ORG_CODE, the UPDATE moves the new ORG_CODE and
                    // credentials onto it.
                    if (existingCount == 0)
                    {
                        // The organisation columns stay empty here.
                        // GetDealerInformationFromPRIRALOR fills them once the manufacturer lists
                        // this ORG_CODE.
                        requestCommit = $"INSERT INTO {_tabela} (EMPRESA, REVENDA, ORG_CODE, APP_ID, APP_SECRET, PRIRALOR_DEALER_CODE) VALUES (:empresa, :revenda, :orgCode, :appId, :appSecret, :dealerCode)";
                    }
                    else
                    {
                        requestCommit = $"UPDATE {_tabela} SET ORG_CODE = :orgCode, APP_ID = :appId, APP_SECRET = :appSecret, PRIRALOR_DEALER_CODE = :dealerCode WHERE EMPRESA = :empresa AND REVENDA = :revenda";
                    }

                    DbContext.Execute(requestCommit, new { 
                        empresa = credenciais.Empresa, 
                        revenda = credenciais.Revenda, 
                        orgCode = credenciais.OrgCode, 
                        appId = credenciais.AppId, 
                        appSecret = credenciais.AppSecret,
                        dealerCode = credenciais.DealerCode
                    }, transaction);

                    DbContext.CommitTransaction(transaction);

                    var updateQuery = $@"
                        SELECT 
                            EMPRESA AS Empresa,
                            REVENDA AS Revenda,
                            APP_ID AS AppId,
                            APP_SECRET AS AppSecret,
                            ORG_CODE AS OrgCode,
                            ORG_NAME AS OrgName,
                            ORG_CLASS AS OrgClass,
                            REGISTER_TAX_NO AS RegisterTaxNo,
                            UPPER_ORG_CODE AS UpperOrgCode,
                            PRIRALOR_DEALER_CODE AS DealerCode
                        FROM {_tabela} WHERE ORG_CODE = :orgCode";
                        
                    var updatedData = await DbContext.QueryFirstAsync<DealerParametersModel>(updateQuery, new { orgCode = credenciais.OrgCode });
                    responseModel.DataInformation = updatedData;

                    responseModel.Message = "Dealer criado.";
                    responseModel.Success =  true;
                    responseModel.Code =  HttpStatusCode.OK;
                    responseModel.ResponseError =  null;
                }
                catch (Exception updateException) 
                {
                    DbContext.RollbackTransaction(transaction);
                    // Interpolating the exception puts its full ToString text into the message,
                    // stack trace included.
                    responseModel.Message = $"Erro: {updateException}";
                    responseModel.Success =  false;
                    responseModel.Code =  HttpStatusCode.InternalServerError;
                    responseModel.ResponseError =  null;
                }
            }else{
                var transaction = DbContext.BeginTrasaction();

                try
                {
                    // The update is keyed by EMPRESA and REVENDA. If no row has that pair, no row
                    // changes and the method still reports 'Dealer atualizado.'.
                    var updateQuery = $"UPDATE {_tabela} SET APP_ID = :appId, APP_SECRET = :appSecret, ORG_CODE = :orgCode, PRIRALOR_DEALER_CODE = :dealerCode WHERE EMPRESA = :empresa AND REVENDA = :revenda";

                    DbContext.Execute(updateQuery, new { 
                        empresa = credenciais.Empresa, 
                        revenda = credenciais.Revenda, 
                        appId = credenciais.AppId, 
                        appSecret = credenciais.AppSecret,
                        orgCode = credenciais.OrgCode,
                        dealerCode = credenciais.DealerCode
                    }, transaction);

                    DbContext.CommitTransaction(transaction);

                    var queryUpdate = $@"
                        SELECT 
                            EMPRESA AS Empresa,
                            REVENDA AS Revenda,
                            APP_ID AS AppId,
                            APP_SECRET AS AppSecret,
                            ORG_CODE AS OrgCode,
                            ORG_NAME AS OrgName,
                            ORG_CLASS AS OrgClass,
                            REGISTER_TAX_NO AS RegisterTaxNo,
                            UPPER_ORG_CODE AS UpperOrgCode,
                            PRIRALOR_DEALER_CODE AS DealerCode
                        FROM {_tabela} WHERE EMPRESA = :empresa AND REVENDA = :revenda";
                        
                    var updatedData = await DbContext.QueryFirstAsync<DealerParametersModel>(queryUpdate, new { empresa = credenciais.Empresa, revenda = credenciais.Revenda });
                    responseModel.DataInformation = updatedData;

                    responseModel.Message = "Dealer atualizado.";
                    responseModel.Success =  true;
                    responseModel.Code =  HttpStatusCode.OK;
                    responseModel.ResponseError =  null;
                }
                catch (Exception updateException) 
                {
                    DbContext.RollbackTransaction(transaction);
                    responseModel.Message = $"Erro: {updateException}";
                    responseModel.Success =  false;
                    responseModel.Code =  HttpStatusCode.InternalServerError;
                    responseModel.ResponseError =  null;
                }
            }
            
            return responseModel;
        }
    }
}
