/*
 * Fetches a product catalogue from a remote HTTP API and turns it into product rows in a temporary
 * database table. GetProductDataFromPRIRALOR waits for the shared access token and sends a GET
 * request. From the JSON it builds two lists: enabled version code/name pairs and enabled
 * configurations with parsed times. It joins each configuration to a version by VersionCode to
 * build a description, and inserts the results in one transaction. Notes on which sections
 * succeeded or failed are joined into the returned message.
 * LimparDadosTabelaTemporariaProductModelo deletes every row of that same table.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Product;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Infra.Modulos;
using System.Dynamic;
using System.Text;
using System.Text.Json;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    public class ProductModulo : BaseModulo
    {
        /// <summary>
        /// Both methods paste this name straight into their SQL text, so the insert and the delete
        /// always act on the same table.
        /// </summary>
        private readonly string _tabela = "PRIRALOR_TEMPORARY_PRODUCT_MODELO";

        /// <summary>
        /// Resolved once in the constructor from the "PRODUCT" key; a null value becomes an empty
        /// request URI when the request is built.
        /// </summary>
        private readonly string? APIURL;

        private readonly AccessTokenModel accessToken = AccessTokenModel.GetAccessToken();
        /// <summary>
        /// Sent on every request as the Accept-Language header.
        /// </summary>
        private readonly string language = "pt-BR";
        public ProductModulo() 
        {
            var urlModulo = new ApiUrlModulo();
            APIURL = urlModulo.GetUrl("PRODUCT");
        }
        public async Task<ResponseModel<List<ProductModel>>> GetProductDataFromPRIRALOR()
        {
            var responseModel = new ResponseModel<List<ProductModel>>();

            var client = new HttpClient();

            // The token is read only after WaitForToken completes, and it goes into the
            // Authorization header exactly as returned, with no scheme prefix added.
            await AccessTokenModel.WaitForToken();
            var accessToken = AccessTokenModel.GetAccessToken()?.Token;
            client.DefaultRequestHeaders.Add("Authorization", accessToken);
            client.DefaultRequestHeaders.Add("Accept-Language", language);

            var request = new HttpRequestMessage(HttpMethod.Get, APIURL ?? "");
            // The send and the body read happen before the try block, so network or read
            // exceptions reach the caller instead of becoming a failed ResponseModel.
            var response = await client.SendAsync(request);
            var apiResponse = await response.Content.ReadAsStringAsync();

            var success = new List<string>();
            var failures = new List<string>();
            var versionInformationModel = new List<(string VersionCode, string VersionName)>();
            var configurationInformationModel = new List<ConfigurationInformationModel>();
            List<ProductModel> productListReturn = new();
            var paramns = new ParametrosDefaultModulo();
            string desModelo = "";

            try
            {
                // Deserializing inside the try means a body that is not valid JSON goes to the
                // outer catch, even when the status code is an error.
                var jsonData = JsonSerializer.Deserialize<ResponseModelApi<ProductModelApi>>(apiResponse);

                // Only the first parameter set is used; an empty list throws here and is reported
                // through the outer catch. Every product gets the same ModeloServico and Familia.
                var (modelo, familia, service) = paramns.GetPriralorParams()[0];

                string ModeloServico = modelo;
                int Familia = familia;

                // The status is checked after deserialization, so a failed response with a
                // non-JSON body never reaches the else branch below.
                if (response.IsSuccessStatusCode)
                {
                    if (jsonData?.DataInformation != null)
                    {
                        if (jsonData.DataInformation.VersionInformation != null)
                        {
                            try
                            {
                                // The status test matches only the exact spellings "Enable" and
                                // "enable"; other casings such as "ENABLE" are dropped.
                                foreach (var data in jsonData.DataInformation.VersionInformation)
                                {
                                    //vai salvar somente os que estiverem ativos
                                    if (data.Status == "Enable" || data.Status == "enable")
                                    {
                                        versionInformationModel.Add((data.VersionCode, data.VersionName));
                                    }
                                }
                                // Reached only if the whole loop finishes; on an exception, pairs
                                // added before it stay in the list, but the section is reported as
                                // a failure.
                                success.Add("VERSION INFORMATION");
                            }
                            catch (Exception ex)
                            {
                                failures.Add($"ERROR: VERSION INFORMATION - {ex}");
                            }
                        }
                        else
                            failures.Add("VERSION INFORMATION É NULL");

                        if (jsonData.DataInformation.ConfigurationInformation != null)
                        {
                            try
                            {
                                foreach (var data in jsonData.DataInformation.ConfigurationInformation)
                                {
                                    //vai salvar somente os que estiverem ativos
                                    if (data.Status == "Enable" || data.Status == "enable")
                                    {
                                        // Both times must match "yyyy-MM-dd HH:mm:ss" exactly.
                                        // With no offset in the text, ParseExact assumes the
                                        // machine's local offset, and UtcDateTime then shifts by
                                        // it. One bad time stops the loop, and earlier
                                        // configurations are kept.
                                        var configurationInformationModelAdd = new ConfigurationInformationModel()
                                        {
                                            Status = data.Status,
                                            VersionCode = data.VersionCode,
                                            ConfigureCode = data.ConfigureCode,
                                            ConfigurationName = data.ConfigurationName,
                                            AppearenceColor = data.AppearanceColor,
                                            InteriorColor = data.InteriorColor,
                                            StartTime = DateTimeOffset.ParseExact(data.StartTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).UtcDateTime,
                                            EndTime = DateTimeOffset.ParseExact(data.EndTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).UtcDateTime,
                                            Available = data.Available,
                                        };
                                        configurationInformationModel.Add(configurationInformationModelAdd);
                                    }
                                }
                                success.Add("CONFIGURATION INFORMATION");
                            }
                            catch (Exception ex)
                            {
                                failures.Add($"ERROR: CONFIGURATION INFORMATION - {ex}");
                            }
                        }
                        else
                            failures.Add("CONFIGURATION INFORMATION É NULL");

                        // A configuration whose VersionCode matches no kept version yields no
                        // product; desModelo is reset for each configuration.
                        foreach (var configurationInformation in configurationInformationModel)
                        {
                            desModelo = "";
                            // If several versions share a code, the last match overwrites
                            // desModelo. For example, name "V1", appearance "Red" and interior
                            // "Black" give "V1 Red Interior Black".
                            foreach (var version in versionInformationModel)
                            {
                                if (version.VersionCode == configurationInformation.VersionCode)
                                {
                                    desModelo = $"{version.VersionName} {configurationInformation.AppearenceColor} Interior {configurationInformation.InteriorColor}";
                                }
                            }

                            // An empty description means no version matched, so the configuration
                            // is skipped.
                            if (desModelo == "")
                                continue;

                            var Product = new ProductModel()
                            {
                                ConfigureCode = configurationInformation.ConfigureCode,
                                ModeloServico = ModeloServico,
                                Familia = Familia,
                                DesModelo = desModelo,
                            };
                            productListReturn.Add(Product);
                        }

                        // The transaction opens even when the list is empty; the commit then
                        // writes nothing.
                        var transaction = DbContext.BeginTrasaction();

                        try
                        {
                            foreach (var data in productListReturn)
                            {
                                // Values are bound through colon-prefixed named parameters; only
                                // the table name is concatenated into the text.
                                var sqlCmd = "INSERT INTO " + _tabela + 
                                             " (CONFIGURE_CODE, MODELO_SERVICO, FAMILIA, DES_MODELO)" +
                                             "VALUES (:configureCode, :modeloServico, :familia, :desModelo)";
                                DbContext.Execute(sqlCmd, new
                                {
                                    configureCode = data.ConfigureCode,
                                    modeloServico = data.ModeloServico,
                                    familia = data.Familia,
                                    desModelo = data.DesModelo,
                                }, transaction);
                            }

                            // All rows commit together. Any failed insert rolls back every row,
                            // but the products are still returned below.
                            DbContext.CommitTransaction(transaction);
                            success.Add("Produto Model Salvo.");
                        }
                        catch (Exception ex)
                        {
                            DbContext.RollbackTransaction(transaction);
                            failures.Add($"ERROR: ProductModel Not saved - {ex}");
                        }

                        // Each entry gets a trailing ", ", and both prefixes appear even when
                        // their list is empty. For example, a clean run ends with "Operações com
                        // falha: ".
                        var successMessageBuilder = new StringBuilder("Operações realizadas com sucesso: ");
                        foreach (var successMsg in success)
                        {
                            successMessageBuilder.Append(successMsg).Append(", ");
                        }

                        var failureMessageBuilder = new StringBuilder("Operações com falha: ");
                        foreach (var failureMsg in failures)
                        {
                            failureMessageBuilder.Append(failureMsg).Append(", ");
                        }

                        var message = successMessageBuilder.ToString() + failureMessageBuilder.ToString();

                        responseModel.DataInformation = productListReturn;
                        // Success is true whenever DataInformation was present, even if a section
                        // or the insert failed; those failures show only in Message.
                        responseModel.Success = true;
                        responseModel.Message = message;
                        responseModel.Code = response.StatusCode;
                        responseModel.ResponseError = null;
                    }
                    else
                    {
                        // The request succeeded, but the payload had no DataInformation.
                        responseModel.Message = "Lista de Product não encontrada.";
                        responseModel.Success = false;
                        responseModel.Code = response.StatusCode;
                        // If the body is not JSON, this deserialization throws, and the outer
                        // catch overwrites these fields.
                        responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(apiResponse);
                    }
                }
                else
                {
                    responseModel.Message = "Lista de Product não encontrada.";
                    responseModel.Success = false;
                    responseModel.Code = response.StatusCode;
                    responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(apiResponse);
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including its stack trace, goes into Message.
                responseModel.Message = $"Error: {ex}";
                responseModel.Success = false;
                // Code still comes from the HTTP response, so it can be a success status even
                // though processing failed.
                responseModel.Code = response.StatusCode;
                // A body that is not JSON leaves ResponseError unset.
                responseModel.ResponseError = RespostaErroApi.TentaLerExpando(apiResponse);
            }

            return responseModel;
        }

        /// <summary>
        /// Empties the whole temporary table; meant to run before GetProductDataFromPRIRALOR so
        /// that rows are not duplicated.
        /// </summary>
        public async Task<ResponseModel<ProductModel>> LimparDadosTabelaTemporariaProductModelo()
        {
            var responseModel = new ResponseModel<ProductModel>();

            try
            {
                var sqlCmd = $"DELETE FROM {_tabela}";
                // No parameters are bound; every row in the table is removed.
                await DbContext.ExecuteCommandAsync(sqlCmd, null);
                responseModel.Message = "Tabela temporária de Product limpa.";
            }
            catch (Exception ex)
            {
                // The exception text is returned in Message.
                responseModel.Message = $"Erro: {ex}";
            }

            // Success is true on both paths, so only Message shows whether the delete failed.
            responseModel.Success = true;
            return responseModel;
        }
    }
}
