/*
 * Keeps local copies of the country, state and city lists from a remote address API, and maps
 * local UF and municipality codes to those entries. The state and city fetches post a search
 * filter to a configured URL with Authorization and pt-BR Accept-Language headers. Each fetch then
 * inserts every returned code not yet stored, all in one transaction, commits, and returns the
 * whole table. The Auto methods run those fetches for Brazil, and the Create methods insert one
 * caller-supplied record with the same check-then-insert steps. The reference methods upsert and
 * read mapping tables and only accept codes already in the state or city table, so a fetch or
 * Create call has to run first.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Address;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Net.Http.Headers;
using System.Net.Http;
using MelveLin.DTO.Models.Fabrica.PRIRALOR;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using System.Text.Json;
using MelveLin.Utils.Extensions;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    /// <summary>
    /// Results come back in a ResponseModel. Several paths set only Message and DataInformation, so
    /// on those paths Success and Code keep whatever values ResponseModel starts with.
    /// </summary>
    public class AddressModulo : BaseModulo
    {
        /// <summary>
        /// Endpoint URLs are resolved once in the constructor from ApiUrlModulo by key. A null URL
        /// is replaced with an empty string when the request is built.
        /// </summary>
        private readonly string APIURL_Country;
        private readonly string APIURL_State;
        private readonly string APIURL_City;

        /// <summary>
        /// Local copies of the remote state and city lists. Every fetch and Create method inserts
        /// into these tables, and the reference methods check their input against them.
        /// </summary>
        private readonly string _tabelaState = "PRIRALOR_ADDRESS_STATE";
        private readonly string _tabelaCity = "PRIRALOR_ADDRESS_CITY";

        // TABELAS DE REFERÊNCIA DE CONCESSIONARIA PARA PRIRALOR
        private readonly string _tabelaStateReferencia = "PRIRALOR_GEREST_ADDSTA";
        /// <summary>
        /// Maps MUNICIPIO values to CITY_CODE, as the state table above maps UF to STATE_CODE. The
        /// Adiciona methods write both tables with positional INSERTs, so their column order must
        /// stay key first, code second.
        /// </summary>
        private readonly string _tabelaCityReferencia = "PRIRALOR_FATCODMUN_ADDCTY";

        /// <summary>
        /// Sent as Accept-Language on every request.
        /// </summary>
        private readonly string language = "pt-BR";
        /// <summary>
        /// Read once when the instance is built and used only by GetCountryData. The state and city
        /// fetches wait for the token and read it again on each call.
        /// </summary>
        private readonly AccessTokenModel accessToken = AccessTokenModel.GetAccessToken();

        /// <summary>
        /// Only the three URLs are resolved here. No request is made until a Get method is called.
        /// </summary>
        public AddressModulo()
        {
            var urlComunModulo = new ApiUrlModulo();
            APIURL_Country = urlComunModulo.GetUrl("ADR_CTR");
            APIURL_State = urlComunModulo.GetUrl("ADR_STE");
            APIURL_City = urlComunModulo.GetUrl("ADR_CTY");
        }

        /// <summary>
        /// Fetches the country list with a bodyless GET. A failure while sending or while parsing
        /// an error body reaches the outer catch. A failure while parsing a success body is caught
        /// by the inner catch. Both catches set only Message.
        /// </summary>
        public async Task<ResponseModel<CountryModelApi>> GetCountryData()
        {
            var responseModel = new ResponseModel<CountryModelApi>();

            // A new client is created for each call, so the headers added below apply only to this
            // request.
            HttpClient client = new();

            try
            {
                // Uses the token captured in the field at construction and does not call
                // WaitForToken first, unlike the state and city fetches.
                client.DefaultRequestHeaders.Add("Authorization", accessToken.Token);
                client.DefaultRequestHeaders.Add("Accept-Language", language);

                var request = new HttpRequestMessage(HttpMethod.Get, APIURL_Country ?? "");

                var response = await client.SendAsync(request);

                var responseContent = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    responseModel.Message = "Country not found. ";
                    responseModel.Success = false;
                    responseModel.Code = response.StatusCode;
                    // The error body is parsed as JSON. A body that is not JSON throws here and
                    // lands in the outer catch, so Message then holds the parser error instead of
                    // the not-found text.
                    responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(responseContent);

                    return responseModel;
                }

                try
                {
                    var deserializeResultApi = JsonSerializer.Deserialize<ResponseModelApi<CountryModelApi>>(responseContent);


                    // A body that is the JSON literal null yields null here. The call still counts
                    // as a success, with DataInformation left unset.
                    if(deserializeResultApi is not null) 
                    {
                        responseModel.DataInformation = deserializeResultApi.DataInformation;
                    }
                    
                    responseModel.Message = "Country found. ";
                    responseModel.Success = true;
                    responseModel.Code = response.StatusCode;
                    responseModel.ResponseError = null;

                    return responseModel;
                }
                catch (Exception ex)
                {
                    responseModel.Message = ex.Message;

                    return responseModel;
                }
            }
            catch (Exception ex)
            {
                responseModel.Message = ex.Message;
            }

            return responseModel;
        }

        /// <summary>
        /// Fetches the states for countryCode and stores any new ones. Network and parse errors are
        /// not caught in this method, and database errors are rethrown after the rollback.
        /// GetStateDataAuto relies on these exceptions to report a failure.
        /// </summary>
        public async Task<ResponseModel<List<StateModel>>> GetStateDataFromPRIRALOR(string countryCode)
        {
            var responseModel = new ResponseModel<List<StateModel>>();

            HttpClient client = new();

            // Waits until the shared token is ready and then reads it again, so a token refreshed
            // after construction is the one sent.
            await AccessTokenModel.WaitForToken();

            var tokenAuth = AccessTokenModel.GetAccessToken()?.Token;
            
            client.DefaultRequestHeaders.Add("Authorization", tokenAuth);
            client.DefaultRequestHeaders.Add("Accept-Language", language);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // For countryCode "BR" the body is {"SearchFilter":"BR"}. No other property is sent.
            string jsonConvert = JsonSerializer.Serialize(new
            {
                SearchFilter = countryCode
            });

            var conteudo = new StringContent(jsonConvert, System.Text.Encoding.UTF8, "application/json");

            // An unset URL becomes an empty string, which gives the request no usable address, so
            // SendAsync throws.
            var request = new HttpRequestMessage(HttpMethod.Post, APIURL_State ?? "") { Content = conteudo};

            var response = await client.SendAsync(request);

            var responseContent = await response.Content.ReadAsStringAsync();

            // The body is parsed before the status is checked. A non-JSON body therefore throws
            // even for an error response, and the error branch below never runs for it.
            var result = JsonSerializer.Deserialize<ResponseModelApi<List<StateModelApi>>>(responseContent);
            
            if (response.IsSuccessStatusCode)
            {
                // An empty list still enters this branch: nothing is inserted and the full stored
                // table is returned.
                if (result?.DataInformation != null)
                {
                    var transaction = DbContext.BeginTrasaction();
                    try
                    {
                        foreach (var item in result.DataInformation)
                        {
                            // Matches on STATE_CODE only. A code already stored under another
                            // country counts as present and is skipped.
                            String verifyIfStateCodeExists = $"SELECT * FROM {_tabelaState} WHERE STATE_CODE = :stateCode";

                            // A null result is taken to mean the code is not stored, and the
                            // insert below depends on that.
                            StateModel stateAlreadyExists = await DbContext.QueryFirstAsync<StateModel>(verifyIfStateCodeExists, new { stateCode = item.StateCode }, transaction);

                            // Caso não exista o código do estado, então inserimos na base de dados
                            if (stateAlreadyExists == null)
                            {
                                string sqlTabelaState = $"INSERT INTO {_tabelaState} (COUNTRY_CODE, COUNTRY_NAME, STATE_CODE, STATE_NAME) VALUES (:item_CountryCode, :item_CountryName, :item_StateCode, :item_StateName)";

                                DbContext.Execute(sqlTabelaState, new 
                                {
                                    item_CountryCode = item.CountryCode,
                                    item_CountryName = item.CountryName,
                                    item_StateCode = item.StateCode,
                                    item_StateName = item.StateName
                                }, transaction: transaction);
                            }
                        }

                        // Committed before the read-back, so the returned list includes the rows
                        // just inserted.
                        DbContext.CommitTransaction(transaction);

                        // There is no WHERE clause, so the result holds every stored state from
                        // all countries and earlier fetches, not just those for countryCode. For
                        // example, with 27 rows already stored and 2 new codes returned by the
                        // API, 29 rows come back.
                        String sqlStates = $@"
                        SELECT
                            COUNTRY_CODE AS CountryCode,
                            COUNTRY_NAME AS CountryName,
                            STATE_CODE AS StateCode,
                            STATE_NAME AS StateName
                        FROM {_tabelaState}";
                        
                        var getAllStatesOrAdded = DbContext.ObterLista<StateModel>(sqlStates);

                        responseModel.DataInformation = getAllStatesOrAdded;
                        responseModel.Message = "Lista State encontrada e salva no banco de dados.";
                        responseModel.Success = true;
                        responseModel.Code = response.StatusCode;
                        responseModel.ResponseError = null;

                    }
                    catch
                    {
                        // On a database failure the transaction is rolled back and the exception
                        // is rethrown to the caller.
                        DbContext.RollbackTransaction(transaction);
                        throw;
                    }
                    // Reached on success. Only an unsuccessful status or a missing
                    // DataInformation falls through to the "not found" branch below.
                    return responseModel;
                }
            }

            // Reached on an unsuccessful status or a null DataInformation. ResponseError again
            // needs a JSON body; otherwise this line throws to the caller.
            responseModel.Message = "Lista State não encontrada.";
            responseModel.Success = false;
            responseModel.Code = response.StatusCode;
            responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(responseContent);
            return responseModel;
        }

        /// <summary>
        /// Runs the state fetch for "BR" and discards its result. Success is true whenever no
        /// exception escapes, even when the API answered with an error status and the fetch
        /// returned Success false.
        /// </summary>
        public async Task<ResponseModel<StateModel>> GetStateDataAuto()
        {
            var responseModel = new ResponseModel<StateModel>();

            try
            {
                await GetStateDataFromPRIRALOR("BR");

                responseModel.Message = "Integração realizada.";
                responseModel.Success = true;
                responseModel.Code = HttpStatusCode.OK;
                responseModel.ResponseError = null;
            }
            catch (Exception ex)
            {
                // Interpolating {ex} writes the full exception text, stack trace included, unlike
                // the ex.Message used in GetCountryData and the city fetch.
                responseModel.Message = $"Error: {ex}";
                responseModel.Success = false;
                responseModel.Code = HttpStatusCode.InternalServerError;
                responseModel.ResponseError = null;
            }

            return responseModel;
        }

        /// <summary>
        /// Inserts one caller-supplied state into the state table if its STATE_CODE is new;
        /// otherwise it returns the stored row. StateCode is used as given, without the
        /// upper-casing and RemoveAcento applied on the city path. The insert and already-exists
        /// paths set only DataInformation and Message.
        /// </summary>
        public ResponseModel<StateModel> CreateStateReference(StateModel state)
        {
            var responseModel = new ResponseModel<StateModel>();

            // Se o objeto state for diferente de null
            if (state is not null)
            {
                try
                {
                    String sqlStates = $@"
                        SELECT
                            COUNTRY_CODE AS CountryCode,
                            COUNTRY_NAME AS CountryName,
                            STATE_CODE AS StateCode,
                            STATE_NAME AS StateName
                        FROM {_tabelaState} WHERE STATE_CODE = :item_stateCode";

                    //Verifica se já existe na base de dados o State informado, se sim, exibe a mensagem informativa. Caso contrario, salva no DB.
                    var verifyIfStateAlreadyExists = DbContext.QueryFirst<StateModel>(sqlStates, new { item_stateCode = state.StateCode });

                    // Caso não exista o StateCode, criar o registro do mesmo.
                    if (verifyIfStateAlreadyExists == null)
                    {
                        var transaction = DbContext.BeginTrasaction();
                        try
                        {
                            string sqlTabelaState = $"INSERT INTO {_tabelaState} (COUNTRY_CODE, COUNTRY_NAME, STATE_CODE, STATE_NAME) VALUES (:state_CountryCode, :state_CountryName, :state_StateCode, :state_StateName)";

                            DbContext.Execute(sqlTabelaState, new
                            {
                                state_CountryCode = state.CountryCode,
                                state_CountryName = state.CountryName,
                                state_StateCode = state.StateCode,
                                state_StateName = state.StateName
                            }, transaction: transaction);

                            DbContext.CommitTransaction(transaction);

                            responseModel.DataInformation = state;
                            responseModel.Message = "State salvo na base de dados.";
                            return responseModel;
                        }
                        catch (Exception ex)
                        {
                            // On failure the insert is rolled back and the exception text goes
                            // into Message. The outer catch is not reached from here.
                            DbContext.RollbackTransaction(transaction);
                            responseModel.Message = $"Erro: {ex}";
                            return responseModel;
                        }
                    }
                    else
                    {
                        responseModel.DataInformation = verifyIfStateAlreadyExists;
                        responseModel.Message = "State já existe na base de dados.";
                    }

                }
                catch (Exception ex)
                {
                    responseModel.Message = $"Erro: {ex}";
                    responseModel.Success = false;
                    responseModel.Code = HttpStatusCode.InternalServerError;
                    responseModel.ResponseError = null;
                }
            }
            else
            {
                // A null argument is reported with InternalServerError rather than a client-error
                // code.
                responseModel.Message = "Informação faltando, State é null.";
                responseModel.Success = false;
                responseModel.Code = HttpStatusCode.InternalServerError;
                responseModel.ResponseError = null;
            }

            return responseModel;
        }

        /// <summary>
        /// Fetches the cities for one state and stores any new ones. Unlike the state fetch, parse
        /// and database errors are caught here. The request itself is sent outside the try, so
        /// network failures still reach the caller.
        /// </summary>
        public async Task<ResponseModel<List<CityModel>>> GetCityDataFromPRIRALOR(string countryCode, string stateCode)
        {
            var responseModel = new ResponseModel<List<CityModel>>();

            HttpClient client = new();

            await AccessTokenModel.WaitForToken();

            var tokenAuth = AccessTokenModel.GetAccessToken()?.Token;

            client.DefaultRequestHeaders.Add("Authorization", tokenAuth);
            client.DefaultRequestHeaders.Add("Accept-Language", language);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // For ("BR", "SC") the body is {"CountryCode":"BR","SearchFilter":"SC"}.
            string jsonConvert = JsonSerializer.Serialize(new
            {
                CountryCode = countryCode,
                SearchFilter = stateCode
            });

            var conteudo = new StringContent(jsonConvert, System.Text.Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage(HttpMethod.Post, APIURL_City ?? "") { Content = conteudo };

            var response = await client.SendAsync(request);

            var responseContent = await response.Content.ReadAsStringAsync();

            try
            {
                // A non-JSON body throws here, whatever the HTTP status, and the final catch turns
                // it into an InternalServerError result.
                var result = JsonSerializer.Deserialize<ResponseModelApi<List<CityModelApi>>>(responseContent);

                if (response.IsSuccessStatusCode)
                {
                    if (result?.DataInformation != null)
                    {
                        var transaction = DbContext.BeginTrasaction();
                        try
                        {
                            // Existence is checked by CITY_CODE alone, so a code already stored,
                            // or returned under two states, is inserted only once. Later
                            // occurrences are skipped.
                            foreach (var item in result.DataInformation)
                            {
                                //Verificar se o codigo da city informado já existe na base de dados. Se não, adiciona.
                                string verifyIfCityExists = $@"
                                SELECT
                                    COUNTRY_CODE AS CountryCode,
                                    COUNTRY_NAME AS CountryName,
                                    STATE_CODE AS StateCode,
                                    STATE_NAME AS StateName,
                                    CITY_CODE AS CityCode,
                                    CITY_NAME AS CityName
                                FROM {_tabelaCity} WHERE CITY_CODE = :item_cityCode";

                                // The city code is upper-cased and passed through RemoveAcento,
                                // and both the existence check and the insert use that form.
                                // A null code is stored as an empty string rather than null.
                                string cityConvert = item.CityCode != null ? item.CityCode.ToUpper().RemoveAcento() : "";

                                // Runs inside the same transaction as the inserts, so a code
                                // inserted earlier in this loop is found here.
                                var cityCodeAlreadyExists = await DbContext.QueryFirstAsync<CityModel>(verifyIfCityExists, new { item_cityCode = cityConvert }, transaction);
                                if (cityCodeAlreadyExists == null)
                                {
                                    //Insere o novo City na tabela de cidades
                                    string sqlTabelaCity = $"INSERT INTO {_tabelaCity} (COUNTRY_CODE, COUNTRY_NAME, STATE_CODE, STATE_NAME, CITY_CODE, CITY_NAME) VALUES (:item_CountryCode, :item_CountryName, :item_StateCode, :item_StateName, :item_CityCode, :item_CityName)";

                                    DbContext.Execute(sqlTabelaCity, new
                                    {
                                        item_CountryCode = item.CountryCode,
                                        item_CountryName = item.CountryName,
                                        item_StateCode = item.StateCode,
                                        item_StateName = item.StateName,
                                        item_CityCode = cityConvert,
                                        item_CityName = item.CityName
                                    }, transaction: transaction);
                                }
                            }

                            // Committed before the read-back, so the returned list includes the
                            // new rows.
                            DbContext.CommitTransaction(transaction);

                            // The query is unfiltered and returns every stored city, not only
                            // those of stateCode.
                            String sqlCities = $@"
                            SELECT         
                                COUNTRY_CODE AS CountryCode,
                                COUNTRY_NAME AS CountryName,
                                STATE_CODE AS StateCode,
                                STATE_NAME AS StateName,
                                CITY_CODE AS CityCode,
                                CITY_NAME AS CityName
                            FROM {_tabelaCity}";

                            var getAllCitiesOrAdded = await DbContext.ObterListaAsync<CityModel>(sqlCities);

                            responseModel.DataInformation = getAllCitiesOrAdded;
                            responseModel.Message = "Lista City encontrada e salva no banco de dados.";

                        }
                        catch (Exception ex)
                        {
                            // A database failure rolls back every insert for this state. The
                            // result below is still marked Success with the response's status
                            // code, and only Message shows the error.
                            DbContext.RollbackTransaction(transaction);
                            responseModel.Message = $"Lista City encontrada. Erro ao salvar no banco de dados: {ex}";
                        }

                        responseModel.Success = true;
                        responseModel.Code = response.StatusCode;
                        responseModel.ResponseError = null;
                        return responseModel;
                    }
                }

                // Reached on an error status or a null DataInformation. If the error body is not
                // JSON, the parse on this path throws into the catch below.
                responseModel.Message = "Lista City não encontrada.";
                responseModel.Success = false;
                responseModel.Code = response.StatusCode;
                responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(responseContent);
                return responseModel;
            }
            catch (Exception ex)
            {

                responseModel.Message = "Error: " + ex.Message;
                responseModel.Success = false;
                responseModel.Code = HttpStatusCode.InternalServerError;
                responseModel.ResponseError = null;
            }

            return responseModel;
        }

        /// <summary>
        /// Fetches cities for each entry in a fixed list, always with country "BR", one request at
        /// a time, and discards every result. Success means only that no exception escaped the
        /// loop.
        /// </summary>
        public async Task<ResponseModel<CityModel>> GetCityDataAuto()
        {
            var responseModel = new ResponseModel<CityModel>();

            // Holds 42 entries that mix two-letter codes and state names in several spellings,
            // such as "Roraima" and "State of Roraima". Each is sent unchanged as SearchFilter. A
            // repeat adds no rows, because codes already stored are skipped.
            List<string> AllStateCodes = new()
            {
                "SC",
                "SP",
                "ES",
                "BA",
                "State of Roraima",
                "State of Rondônia",
                "Maranhão",
                "Mato Grosso do Sul",
                "MG",
                "RS",
                "AM",
                "MT",
                "State of Amazonas",
                "State of Acre",
                "State of Amapá",
                "Goiás",
                "Roraima",
                "Rondônia",
                "Distrito Federal",
                "Espirito Santo",
                "Ceará",
                "RJ",
                "CE",
                "GO",
                "PE",
                "DF",
                "MS",
                "PR",
                "São Paulo",
                "Rio de Janeiro",
                "Mato Grosso",
                "Bahia",
                "Pernambuco",
                "Amapá",
                "Piauí",
                "Pará",
                "Paraíba",
                "Tocantins",
                "Sergipe",
                "Acre",
                "Alagoas",
                "Rio Grande do Norte"
            };

            try
            {
                // Requests run one after another. A failing state does not stop the loop because
                // GetCityDataFromPRIRALOR reports errors in its result, and that result is ignored
                // here.
                foreach (var stateCode in AllStateCodes)
                {
                    // An exception while sending the request is not caught by
                    // GetCityDataFromPRIRALOR. It ends the loop here, and the remaining entries
                    // are not fetched.
                    await GetCityDataFromPRIRALOR("BR", stateCode);
                }

                responseModel.Message = "Integração realizada.";
                responseModel.Success = true;
                responseModel.Code = HttpStatusCode.OK;
                responseModel.ResponseError = null;
            }
            catch (Exception ex)
            {
                responseModel.Message = "Error: " + ex.Message;
                responseModel.Success = false;
                responseModel.Code = HttpStatusCode.InternalServerError;
                responseModel.ResponseError = null;
            }

            return responseModel;
        }

        /// <summary>
        /// Inserts one caller-supplied city if its normalised CITY_CODE is new; otherwise it
        /// returns the stored row. As in the state version, the insert and already-exists paths set
        /// only DataInformation and Message.
        /// </summary>
        public async Task<ResponseModel<CityModel>> CreateCityReference(CityModel city)
        {
            var responseModel = new ResponseModel<CityModel>();

            if (city is not null)
            {

                try
                {
                    //Verificar se o codigo da cidade informado já existe na base de dados. Se não, adiciona, se sim avisa que já existe.
                    string verifyIfCityExists = $@"
                        SELECT 
                            COUNTRY_CODE AS CountryCode,
                            COUNTRY_NAME AS CountryName,
                            STATE_CODE AS StateCode,
                            STATE_NAME AS StateName,
                            CITY_CODE AS CityCode,
                            CITY_NAME AS CityName
                        FROM {_tabelaCity} WHERE CITY_CODE = :item_cityCode";

                    // The check uses the normalised form that the insert stores.
                    var cityCodeAlreadyExists = await DbContext.QueryFirstAsync<CityModel>(verifyIfCityExists, new { item_cityCode = city.CityCode?.ToUpper().RemoveAcento() });

                    if (cityCodeAlreadyExists == null)
                    {
                        var transaction = DbContext.BeginTrasaction();
                        try
                        {
                            //Insere o novo City na tabela de cidades
                            string sqlTabelaCity = $"INSERT INTO {_tabelaCity} (COUNTRY_CODE, COUNTRY_NAME, STATE_CODE, STATE_NAME, CITY_CODE, CITY_NAME) VALUES (:city_CountryCode, :city_CountryName, :city_StateCode, :city_StateName, :city_CityCode, :city_CityName)";
                            // The stored code is upper-cased and passed through RemoveAcento,
                            // as in the existence check above. Unlike the
                            // sync path, a null CityCode is not mapped to an empty string here, so
                            // it throws and lands in the outer catch.
                            string insertCityCode = city.CityCode.ToUpper().RemoveAcento();

                            DbContext.Execute(sqlTabelaCity, new
                            {
                                city_CountryCode = city.CountryCode,
                                city_CountryName = city.CountryName,
                                city_StateCode = city.StateCode,
                                city_StateName = city.StateName,
                                city_CityCode = insertCityCode,
                                city_CityName = city.CityName
                            }, transaction: transaction);

                            DbContext.CommitTransaction(transaction);

                            // Returns the caller's object, whose CityCode keeps its original form
                            // rather than the upper-cased form that was stored.
                            responseModel.DataInformation = city;
                            responseModel.Message = "City salva na base de dados.";

                            return responseModel;

                        }
                        catch (Exception ex)
                        {
                            DbContext.RollbackTransaction(transaction);
                            responseModel.Message = $"Error: {ex}";
                            return responseModel;
                        }
                    }
                    else
                    {
                        responseModel.DataInformation = cityCodeAlreadyExists;
                        responseModel.Message = "City já existe na base de dados.";
                    }

                }
                catch (Exception ex)
                {
                    // The input is echoed back in DataInformation, so the caller can see which
                    // city failed.
                    responseModel.DataInformation = city;
                    responseModel.Message = $"Error: {ex}";
                    responseModel.Success = false;
                    responseModel.Code = HttpStatusCode.InternalServerError;
                    responseModel.ResponseError = null;
                }
            }
            else
            {
                responseModel.Message = "Informação faltando, City é null.";
                responseModel.Success = false;
                responseModel.Code = HttpStatusCode.InternalServerError;
                responseModel.ResponseError = null;
            }

            return responseModel;
        }

        // ADICIONAR E BUSCAR REFERENCIA ENTRE CONCESSIONARIA X PRIRALOR

        // STATE  //
        public ResponseModel<string> AdicionaReferenciaState(string state, string referencia)
        {

            // Maps the local UF referencia to the state code state, and is accepted only if state
            // already exists in the state table. Every path sets only Message, plus
            // DataInformation on success.
            var responseModel = new ResponseModel<string>();


            String sqlStates = $@"
                SELECT
                    COUNTRY_CODE AS CountryCode,
                    COUNTRY_NAME AS CountryName,
                    STATE_CODE AS StateCode,
                    STATE_NAME AS StateName
                FROM {_tabelaState} WHERE STATE_CODE = :state";

            // state is compared with STATE_CODE exactly as given.
            if (DbContext.QueryFirst<StateModel>(sqlStates, new { state = state }) is not null)
            {
                var transaction = DbContext.BeginTrasaction();
                try
                {
                    // CHECA SE JÁ EXISTE UM REGISTRO DE REFERÊNCIA (PARA ATUALIZAR NÃO CRIAR UM CLONE)
                    var sqlCheckReference = "SELECT COUNT(*) FROM PRIRALOR_GEREST_ADDSTA bga WHERE UF = :uf";
                    // The query names the reference table literally instead of using
                    // _tabelaStateReferencia; both hold the same value. Counting by UF keeps each
                    // UF mapped to at most one state, so a second call for the same UF replaces
                    // its code.
                    var existingReference = DbContext.ExecuteScalar<int>(sqlCheckReference, new { uf = referencia}, transaction);

                    string sqlConsulta = "";

                    // Caso já exista registro, fazer update, caso contrario, criar um novo registro
                    if (existingReference != 0)
                    {
                        sqlConsulta = $"UPDATE {_tabelaStateReferencia} SET STATE_CODE = :state WHERE UF = :uf";
                    }
                    else
                    {
                        // This positional INSERT relies on the table's column order being UF, then
                        // STATE_CODE.
                        sqlConsulta = $"INSERT INTO {_tabelaStateReferencia} VALUES (:uf, :state)";
                    }

                    DbContext.Execute(sqlConsulta, new
                    {
                        uf = referencia,
                        state = state
                    },
                    transaction: transaction);

                    DbContext.CommitTransaction(transaction);

                    // Reads back by STATE_CODE, not by UF. When several UFs map to the same state,
                    // QueryFirst can return another UF's row.
                    String selectQuery = $@"SELECT UF AS Uf, STATE_CODE AS StateCode FROM {_tabelaStateReferencia} WHERE STATE_CODE = :state";

                    var newRefState = DbContext.QueryFirst<StateReferencia>(selectQuery, new { state = state });

                    responseModel.DataInformation = $"UF: {newRefState.Uf} - State: {newRefState.StateCode}";

                    responseModel.Message = "Referência adicionada.";
                }
                catch (Exception ex)
                {
                    // Errors from the count, the write or the read-back all land here, and only
                    // Message is set.
                    DbContext.RollbackTransaction(transaction);
                    responseModel.Message = "Erro ao adicionar a referência: " + ex.Message;
                }
            }
            else
            {
                responseModel.Message = "Referência para State PRIRALOR não encontrada.";
            }

            return responseModel;
        }

        /// <summary>
        /// Returns the STATE_CODE mapped to uf, or an empty string when no mapping exists or the
        /// query fails. It never returns null, so a caller cannot tell a missing mapping from a
        /// database error.
        /// </summary>
        public string GetReferenciaEstado(string uf)
        {
            var result = "";
            try
            {
                //Busca o Estado pelo UF na Tabela
                String selectQuery = $@"SELECT STATE_CODE AS StateCode FROM {_tabelaStateReferencia} WHERE UF = :uf";

                result = DbContext.ExecuteScalar<String>(selectQuery, new { uf = uf });

                if(result == null)
                {
                    result = "";
                }
            }
            catch
            {
                result = "";
            }

            return result;
        }

        // CITY //

        public string GetReferenciaMunicipio(string municipio)
        {
            // Follows the same rules as GetReferenciaEstado for municipalities: the mapped
            // CITY_CODE, or an empty string when none exists or on any error.
            var result = "";
            try
            {
                //Busca a City pelo municipio na Tabela
                String selectQuery = $@"SELECT CITY_CODE AS CityCode FROM {_tabelaCityReferencia} WHERE MUNICIPIO = :municipio";

                result = DbContext.ExecuteScalar<String>(selectQuery, new { municipio = municipio });

                if (result == null)
                {
                    result = "";
                }
            }
            catch
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// City counterpart of AdicionaReferenciaState. city must match a stored CITY_CODE exactly,
        /// and stored codes have been upper-cased and passed through RemoveAcento, so the caller
        /// must supply that form.
        /// </summary>
        public ResponseModel<string> AdicionaReferenciaCity(string city, string referencia)
        {

            var responseModel = new ResponseModel<string>();

            String sqlCities = $@"
                SELECT
                    COUNTRY_CODE AS CountryCode,
                    COUNTRY_NAME AS CountryName,
                    STATE_CODE AS StateCode,
                    STATE_NAME AS StateName,
                    CITY_CODE AS CityCode,
                    CITY_NAME AS CityName
                FROM {_tabelaCity} WHERE CITY_CODE = :city";

            if (DbContext.QueryFirst<CityModel>(sqlCities, new { city = city }) is not null)
            {
                var transaction = DbContext.BeginTrasaction();
                try
                {
                    // CHECA SE JÁ EXISTE UM REGISTRO DE REFERÊNCIA (PARA ATUALIZAR NÃO CRIAR UM CLONE)
                    var sqlCheckReference = $"SELECT COUNT(*) FROM {_tabelaCityReferencia} WHERE MUNICIPIO = :municipio";
                    // Keeps one row per MUNICIPIO, so an existing mapping is updated instead of
                    // duplicated.
                    var existingReference = DbContext.ExecuteScalar<int>(sqlCheckReference, new { municipio = referencia }, transaction);

                    string sqlConsulta = "";

                    // Caso já exista registro, fazer update, caso contrario, criar um novo registro
                    if (existingReference != 0)
                    {
                        sqlConsulta = $"UPDATE {_tabelaCityReferencia} SET CITY_CODE = :city WHERE MUNICIPIO = :municipio";
                    }
                    else
                    {
                        // This positional INSERT expects the column order MUNICIPIO, then
                        // CITY_CODE.
                        sqlConsulta = $"INSERT INTO {_tabelaCityReferencia} VALUES (:municipio, :city)";
                    }

                    DbContext.Execute(sqlConsulta, new
                    {
                        municipio = referencia,
                        city = city
                    },
                    transaction: transaction);

                    DbContext.CommitTransaction(transaction);

                    // Reads back by CITY_CODE, so when several municipalities share a city, the
                    // first match is shown.
                    String selectQuery = $@"SELECT MUNICIPIO AS Municipio, CITY_CODE AS CityCode FROM {_tabelaCityReferencia} WHERE CITY_CODE = :city";

                    var newRefCity = DbContext.QueryFirst<CityReferencia>(selectQuery, new { city = city });

                    responseModel.DataInformation = $"MUN.: {newRefCity.Municipio} - City: {newRefCity.CityCode}";

                    responseModel.Message = "Referência adicionada.";
                }
                catch (Exception ex)
                {
                    DbContext.RollbackTransaction(transaction);
                    responseModel.Message = "Erro ao adicionar a referência: " + ex.Message;
                }
            }
            else
            {
                responseModel.Message = "Referência para City PRIRALOR não encontrada.";
            }

            return responseModel;
        }

        //FUNÇÕES PARA RETORNAR OS DADOS DO BANCO DE ENDEREÇO //

        public ResponseModel<List<String>> RetornaListagemStateCode()
        {
            // Returns every stored state code, sorted ascending. An empty table is a success with
            // "0 States encontrados."; any exception gives NotFound with no detail.
            var result = new ResponseModel<List<String>>();

            try
            {
                //Busca todos os códigos de State na Tabela
                String selectQuery = $@"SELECT STATE_CODE AS StateCode FROM {_tabelaState} ORDER BY STATE_CODE ASC";

                var listStateCodes = DbContext.ObterLista<String>(selectQuery);

                result.DataInformation = listStateCodes;
                result.Message = $"{listStateCodes.Count} States encontrados.";
                result.Code = HttpStatusCode.OK;
                result.Success = true;
                result.ResponseError = null;
            }
            catch
            {
                result.Message = $"Listagem não encontrada.";
                result.Code = HttpStatusCode.NotFound;
                result.Success = false;
                result.ResponseError = null;
            }

            return result;
        }

        public ResponseModel<List<String>> RetornaListagemCityCode()
        {
            // Same as RetornaListagemStateCode, but for the city table: codes sorted ascending,
            // with NotFound on any exception.
            var result = new ResponseModel<List<String>>();

            try
            {
                //Busca todos os códigos de City na Tabela
                String selectQuery = $@"SELECT CITY_CODE AS CityCode FROM {_tabelaCity} ORDER BY CITY_CODE ASC";

                var listCityCodes = DbContext.ObterLista<String>(selectQuery);

                result.DataInformation = listCityCodes;
                result.Message = $"{listCityCodes.Count} Cities encontradas.";
                result.Code = HttpStatusCode.OK;
                result.Success = true;
                result.ResponseError = null;
            }
            catch
            {
                result.Message = $"Listagem não encontrada.";
                result.Code = HttpStatusCode.NotFound;
                result.Success = false;
                result.ResponseError = null;
            }

            return result;
        }

    }
}
