/*
 * Fetches the retail price list from the manufacturer API, writes each returned entry as a row in
 * one transaction, and reports the outcome in a ResponseModel instead of throwing. The endpoint
 * URL is resolved once per instance from the PRICE key, and each call waits for the shared access
 * token before sending. A separate method deletes every row of the price table.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Price;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Infra.Modulos;
using System;
using System.Net.Http;
using System.Text.Json;

using System.Threading.Tasks;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    /// <summary>
    /// Downloads the brand's retail price list from the manufacturer API into PRIRALOR_RETAIL_PRICE, and
    /// can empty that table.
    /// </summary>
    public class PriceModulo : BaseModulo
    {
        readonly string APIURL;
        private readonly string _tabela = "PRIRALOR_RETAIL_PRICE";
        private readonly AccessTokenModel accessToken = AccessTokenModel.GetAccessToken();
        readonly string language = "pt-BR";

        public PriceModulo()
        {
            var apiUrl = new ApiUrlModulo();
            APIURL = apiUrl.GetUrl("PRICE");
        }
        public async Task<ResponseModel<PriceModelAPI>> GetPriceDataFromPRIRALOR()
        {
            var responseModel = new ResponseModel<PriceModelAPI>();
            var client = new HttpClient();
            await AccessTokenModel.WaitForToken();
            // The token is read after the wait, so the header carries whatever token is current at
            // call time.
            string? token = AccessTokenModel.GetAccessToken()?.Token;
            client.DefaultRequestHeaders.Add("Authorization", token);
            client.DefaultRequestHeaders.Add("Accept-Language", language);
            var request = new HttpRequestMessage(HttpMethod.Get, APIURL ?? "");
            var response = await client.SendAsync(request);
            // The body is read before parsing so it is still available to the error handler if
            // deserialization fails.
            var content = await response.Content.ReadAsStringAsync();

            try
            {
                var data = JsonSerializer.Deserialize<ResponseModelApi<PriceModelAPI>>(content);
                // Rows are written only when the status is a success and the payload holds a
                // RetailPrice list; an empty list commits with no rows.
                if (response.IsSuccessStatusCode && data?.DataInformation?.RetailPrice != null)
                {
                    var transaction = DbContext.BeginTrasaction();
                    try
                    {
                        foreach (var item in data.DataInformation.RetailPrice)
                        {
                            // Rows are only appended. Nothing here removes earlier prices, so
                            // repeated calls add the list again unless
                            // LimparDadosTabelaRetailPrice runs first.
                            var sql = @$"INSERT INTO {_tabela} (SERIES_CODE, MODEL_CODE, VERSION_CODE, CONFIGURE_CODE, CURRENCY, EXTERIOR_COLOR, INTERIOR_COLOR, PRICE, STATUS, START_TIME, END_TIME)
                            VALUES (:seriesCode, :modelCode, :versionCode, :configureCode, :currency, :exteriorColor, :interiorColor, :price, :status, :startTime, :endTime)";
                            DbContext.Execute(sql,
                                new
                                {
                                    seriesCode = item.SeriesCode,
                                    modelCode = item.ModelCode,
                                    versionCode = item.VersionCode,
                                    configureCode = item.ConfigureCode,
                                    currency = item.Currency,
                                    exteriorColor = item.ExteriorColor,
                                    interiorColor = item.InteriorColor,
                                    price = item.Price,
                                    status = item.Status,
                                    startTime = DateTimeOffset.ParseExact(item.StartTime, "yyyy-MM-ddTHH:mm:ss.fffK", System.Globalization.CultureInfo.InvariantCulture).UtcDateTime,
                                    endTime = DateTimeOffset.ParseExact(item.EndTime, "yyyy-MM-ddTHH:mm:ss.fffK", System.Globalization.CultureInfo.InvariantCulture).UtcDateTime
                                }, transaction);
                        }
                        DbContext.CommitTransaction(transaction);
                        responseModel.DataInformation = data.DataInformation;
                        responseModel.Message = "Lista de Retail Price adicionado na base de dados.";
                    }
                    catch (Exception ex)
                    {
                        // A database or parse failure is reported only through Message; Success is
                        // still set to true below.
                        DbContext.RollbackTransaction(transaction);
                        responseModel.Message = $"Error: {ex}";
                    }
                }
                else
                {
                    responseModel.Message = "Lista de Retail Price não encontrada.";
                }
                // Success is false only when the outer catch runs, such as when the body cannot be
                // deserialized. A missing list or a rolled-back insert still reports true, and in
                // every case the status code is copied from the HTTP response.
                responseModel.Success = true;
                responseModel.Code = response.StatusCode;
                responseModel.ResponseError = null;
            }
            catch (Exception ex)
            {
                responseModel.Message = $"Error: {ex}";
                responseModel.Success = false;
                responseModel.Code = response.StatusCode;
                // Runs when the body is not valid JSON for the model; if the body is not JSON at
                // all, ResponseError is left null.
                responseModel.ResponseError = RespostaErroApi.TentaLerExpando(content);
            }
            return responseModel;
        }
        /// <summary>
        /// Deletes every row of the price table. A failure is caught and its text is placed in
        /// Message, and Success is set to true whether or not the delete worked.
        /// </summary>
        public async Task<ResponseModel<string>> LimparDadosTabelaRetailPrice()
        {
            var responseModel = new ResponseModel<string>();
            try
            {
                var sql = @$"DELETE FROM {_tabela}";
                await DbContext.ExecuteCommandAsync(sql, null);
                responseModel.Message = "Tabela de Retail Price limpa.";
            }
            catch (Exception ex)
            {
                responseModel.Message = $"Erro: {ex}";
            }
            responseModel.Success = true;
            return responseModel;
        }
    }
}
