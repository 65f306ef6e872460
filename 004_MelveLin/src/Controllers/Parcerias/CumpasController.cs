/*
 * An ASP.NET Core controller exposing POST endpoints under the "Cumpas" route. Each action creates
 * a fresh module object per request, hands it the bound request or part of it, and returns the
 * module's result with HTTP 200. Before delegating, several actions ask DealerModulo.ValidaDealer
 * about the distributor and dealer codes. When the answer is exactly "Invalid Dealer", the action
 * returns early with a FAIL body that is still sent as 200. Every action routes any exception
 * through ExceptionManager.RetornaMensagemDeErro, and that result sets the error status code and
 * body. No state is shared between actions or requests.
 */
using MelveLin.Infra;
using MelveLin.Parcerias.Modulo;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Parcerias
{
    /// <summary>
    /// Action routes are relative to this prefix, so a call reaches "Cumpas/getShipmentInfo".
    /// Because of [ApiController], complex parameters bind from the JSON body, and an invalid model
    /// state is answered with 400 before the action runs.
    /// </summary>
    [Route("Cumpas")]
    [ApiController]
    public class CumpasController : ControllerBase
    {
        /// <summary>
        /// Only Entrada.DataArea reaches the module, so any other part of the request is ignored.
        /// This action has no dealer check, unlike getInventory or submitOrder.
        /// </summary>
        [ProducesResponseType(typeof(ShipmentInfoModelResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("getShipmentInfo")]
        public ActionResult<ShipmentInfoModelResponse> getShipmentInfo(ShipmentInfoModelRequest Entrada)
        {
              
            try
            {
                ShipmentInfoModelResponse retorno = new CumpasModulo().obtemShipmentInfo(Entrada.DataArea);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // The error helper returns a nullable StatusCode and a Value. A null code falls
                // back to 500, and the Value becomes the response body; the 412 and 500 response
                // types declared above describe these two cases.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        [ProducesResponseType(typeof(ValidaDealerMensagemModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("ValidaDealer")]
        public ActionResult ValidaDealer(string distribuidor,string dealerCode)
        { 
            try
            {
                // Every dealer check in this controller builds DealerModulo with a null argument
                // in the same way.
                DealerModulo oDealerModulo = new DealerModulo(null);

                return Ok(oDealerModulo.ValidaDealer(distribuidor, dealerCode));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }



        [ProducesResponseType(typeof(ShipmentInfoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("getInventory")]
        public ActionResult GetInventory( GetInventoryModelRequest request)
        {

            try
            {
                DealerModulo oDealerModulo = new DealerModulo(null);

                // The codes come from request.DataArea. A missing DataArea throws
                // NullReferenceException, and the catch below turns it into an error response.
                var ret = oDealerModulo.ValidaDealer(request.DataArea.DistributorCode, request.DataArea.DealerCode);

                // The comparison is exact and case-sensitive. Any other status text, including
                // other failure messages, falls through to the inventory lookup. A rejected dealer
                // still gets HTTP 200, so clients must read Header.Status ("FAIL") to detect it.
                if(ret.Status == "Invalid Dealer")
                {
                   return Ok(new GetInventoryModelResponse()
                    {
                        Header = new HeaderResponse()
                        {
                            Status = "FAIL",
                            ReturnCodeDescription=ret.Mensagem
                        },
                        DataArea = new DataAreaResponse()
                        {
                            DistributorCode = request.DataArea.DistributorCode,
                            DealerCode = request.DataArea.DealerCode,
                            DealerStatus = ret.Status,
                            InventoryInfo = null
                        }
                    });
                }


                // On this path the whole request is passed on, not just DataArea.
                GetInventoryModelResponse oGetInventoryModelResponse = new CumpasModulo().GetInventory(request);

                return Ok(oGetInventoryModelResponse);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        [ProducesResponseType(typeof(SubmitOrderModelResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("submitOrder")]
        public ActionResult SubmitOrder(SubmitOrderModelRequest request)
        {
            
            try
            {
                DealerModulo oDealerModulo = new DealerModulo(null);

                // In submitOrder the codes sit one level deeper, under DataArea.OrderHeader. A
                // null OrderHeader throws and ends in the catch handler.
                var ret = oDealerModulo.ValidaDealer(request.DataArea.OrderHeader.DistributorCode, request.DataArea.OrderHeader.DealerCode);

                if (ret.Status == "Invalid Dealer")
                {
                    // The rejection echoes both codes back with DealerStatus set to the
                    // validator's status and OrderDetails left null. ReturnCodeDescription carries
                    // the validator's message.
                    return Ok(new SubmitOrderModelResponse()
                    {
                        DataArea = new SubmitOrderResponseDataArea()
                        {
                            DealerCode = request.DataArea.OrderHeader.DealerCode,
                            DealerStatus = ret.Status,
                            DistributorCode = request.DataArea.OrderHeader.DistributorCode,
                            OrderDetails = null
                        },
                        Header = new SubmitOrderResponseHeader()
                        {
                            ReturnCodeDescription = ret.Mensagem,
                            Status = "FAIL"
                        }
                    });
                }
                CumpasModulo oCugumpasModulompasModulo = new CumpasModulo();

                // Only orders whose dealer passed the check above reach SubmitOrder.
                return Ok(oCugumpasModulompasModulo.SubmitOrder(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [ProducesResponseType(typeof(PartSearchResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("PartSearch")]
        public ActionResult<PartSearchResponseModel> getPartSearch(PartSearchRequestModel Entrada)
        {
            try
            {
                // Like getShipmentInfo, only DataArea is forwarded, and there is no dealer
                // validation.
                PartSearchResponseModel retorno = new CumpasModulo().getPartSearch(Entrada.DataArea);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        [ProducesResponseType(typeof(PartValidateResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("PartValidate")]
        public ActionResult<PartValidateResponseModel> PartValidate(PartValidateRequestModel Entrada)
        {
            try
            {
                DealerModulo oDealerModulo = new DealerModulo(null);

                var ret = oDealerModulo.ValidaDealer(Entrada.DataArea.DistributorCode, Entrada.DataArea.DealerCode);

                if (ret.Status == "Invalid Dealer")
                {
                    // Unlike the other rejections, this one also fills CreditLimit from the
                    // validation result, reusing the validator's message as CreditStatus. Pricing,
                    // inventory and shipping address stay null.
                    return Ok(new PartValidateResponseModel()
                    {
                        Header = new PartValidateResponseHeaderModel()
                        {
                            Status = "FAIL",
                            ReturnCodeDescription = ret.Mensagem
                        },
                        DataArea = new PartValidateResponseDataAreaModel()
                        {
                            DistributorCode = Entrada.DataArea.DistributorCode,
                            DealerStatus = ret.Status,
                            CreditLimit = new CreditLimit()
                            {
                                CreditLimitValue = ret.CreditLimitValue,
                                CreditStatus = ret.Mensagem 
                            },
                            DealerCode = Entrada.DataArea.DealerCode,
                            InventoryInfo = null,
                            Pricing = null,
                            ShippingAddress = null
                        }
                    });
                }


                // Part validation uses its own module, CumpasPartValidateModulo, and receives the
                // entire request.
                CumpasPartValidateModulo oCumpasModulo = new CumpasPartValidateModulo();
                
                return Ok(oCumpasModulo.ValidaPedido(Entrada));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [ProducesResponseType(typeof(OrderStatusResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("orderStatus")]
        public ActionResult orderStatus(OrderStatusRequest request)
        {

            try
            {
                DealerModulo oDealerModulo = new DealerModulo(null);

                var ret = oDealerModulo.ValidaDealer(request.DataArea.DistributorCode, request.DataArea.DealerCode);

                if (ret.Status == "Invalid Dealer")
                {
                    // On rejection the body has the same shape that getInventory builds: a FAIL
                    // header, echoed codes, the dealer status and null InventoryInfo.
                    return Ok(new GetInventoryModelResponse()
                    {
                        Header = new HeaderResponse()
                        {
                            Status = "FAIL",
                            ReturnCodeDescription = ret.Mensagem
                        },
                        DataArea = new DataAreaResponse()
                        {
                            DistributorCode = request.DataArea.DistributorCode,
                            DealerCode = request.DataArea.DealerCode,
                            DealerStatus = ret.Status,
                            InventoryInfo = null
                        }
                    });
                }

                // GetOrderStatus receives the full request once the dealer has passed.
                OrderStatusResponse oOrderStatusResponse = new CumpasModulo().GetOrderStatus(request);

                return Ok(oOrderStatusResponse);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [ProducesResponseType(typeof(InvoiceInfoResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("getInvoiceInfo")]
        public ActionResult getInvoiceInfo(InvoiceRequest request)
        {

            try
            {
                
                // No dealer check happens here; the module's own Header decides the outcome.
                InvoiceInfoResponse oInvoiceInfoResponse = new CumpasModulo().GetInvoiceInfo(request);

                // Status is lower-cased first, so "Success" and "SUCCESS" both count. If Header or
                // Status is null, the call throws and ends in the catch handler.
                if(oInvoiceInfoResponse.Header.Status.ToLower()=="success")
                {
                    return Ok(oInvoiceInfoResponse);
                }

                // On any non-success status, only the Header is copied into a fail response. The
                // rest of the module's result never reaches the client.
                InvoiceInfoFailResponse oInvoiceResponse = new InvoiceInfoFailResponse();

                oInvoiceResponse.Header = oInvoiceInfoResponse.Header;

                return Ok(oInvoiceResponse);

            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [ProducesResponseType(typeof(BackOrderReportResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("backOrderReport")]
        public ActionResult BackOrderReport(BackOrderReportRequest request)
        {

            try
            {
                DealerModulo oDealerModulo = new DealerModulo(null);

                var ret = oDealerModulo.ValidaDealer(request.DataArea.DistributorCode, request.DataArea.DealerCode);

                if (ret.Status == "Invalid Dealer")
                {
                    // On an invalid dealer this action answers with an InvoiceInfoResponse. Its
                    // Status holds the dealer status text itself, and ReturnCodeDescription is
                    // empty.
                    return Ok(new InvoiceInfoResponse()
                    {
                        Header = new InvoiceInfoResponseHeader()
                        {
                            Status = ret.Status,
                            ReturnCodeDescription = ""
                        }
                    });
                }

                // The limit is inclusive. A PageSize of 10000 goes to the module, while 10001 gets
                // the ERROR body below, still with HTTP 200. Zero or negative sizes also pass this
                // test.
                if (request.DataArea.PageSize <= 10000)
                {

                    BackOrderReportResponse oResponde = new CumpasModulo().BackOrderReport(request);

                    return Ok(oResponde);
                }

                var oRetorno = new BackOrderReportResponse();

                oRetorno.Header.Status = "ERROR";
                // This text is sent verbatim to the caller as the explanation for the rejected
                // page size.
                oRetorno.Header.ReturnCodeDescription = "For Pagination purpose, the  end row number.  CUMPAS sends 10000 to ensure only latest 10000 records to be shown. ERP to filter records based on the row number based on record start and record end.  It it is causing timeout due to longertime taken to run the queries, then this number can be changed";

                return Ok(oRetorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }



        [ProducesResponseType(typeof(SendOrderStatusResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbsAttribute(WebRequestMethods.Http.Post)]
        [Route("sendOrderStatus")]
        public ActionResult<SendOrderStatusResponse> sendOrder(RequestSendStatusOrder request)
        {
            try
            {
                // The module's return value is not sent whole. Only its Result member becomes the
                // 200 body.
                var retorno = new CumpasModulo().SendOrder(request);

                return Ok(retorno.Result);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

       

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("GetPedidoNotaFiscal")]
        [ProducesResponseType(typeof(List<ReturnPedidoNotalFiscal>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ReturnPedidoNotalFiscal>> GetPedidoNotaFiscal([FromBody] PedidoNotaFiscalRequest request)
        {
            // The module is constructed outside the try. An exception from its constructor escapes
            // the catch and is left to the framework. The same holds for the next two actions.
            CumpasModulo oCumpasModulo = new CumpasModulo();
            try
            {
                // The request comes explicitly from the body, and the module's list result is
                // returned unchanged, even if it is empty.
                var retorno = oCumpasModulo.ConsultaPedidoNotalFiscal(request);
                return Ok(retorno);

            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("GetOpenOrders")]
        [ProducesResponseType(typeof(List<OpenOrdersResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OpenOrdersResponse>> GetOpenOrders([FromBody] OpenOrdersRequest request)
        {
            // As in GetPedidoNotaFiscal, construction happens before the try block.
            CumpasModulo oCumpasModulo = new CumpasModulo();
            try
            {
                // The open-orders query result is returned directly, with no dealer validation.
                var retorno = oCumpasModulo.ConsultaOpenOrders(request);
                return Ok(retorno);

            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("GetRomaneiosEmitidos")]
        [ProducesResponseType(typeof(List<RomaneiosEmitidosResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RomaneiosEmitidosResponse>> GetRomaneiosEmitidos([FromBody] RomaneiosEmitidosRequest request)
        {
            // This module is also built outside the try, so only errors from the query itself are
            // handled below.
            CumpasModulo oCumpasModulo = new CumpasModulo();
            try
            {
                // Dispatched romaneios are fetched by the module from the body request and
                // returned as a list.
                var retorno = oCumpasModulo.ConsultaRomaneiosEmitidos(request);
                return Ok(retorno);

            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Consulta os dados de configuração do registro da revenda.
        /// </summary>
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("SelRegistroBandeira/{empresa}/{usuario}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroBandeira(int empresa, int usuario)
        {

            // Both route segments bind to int. A non-numeric segment fails binding, and
            // [ApiController] answers with 400 before this line runs. The module is built for the
            // given empresa with 0 as its second argument, outside the try.
            var oRevenda = new GerRevendaModulo(empresa, 0);
            try
            {
               // The module instance is passed to its own method together with the route's usuario
               // and a false flag. The returned SelRegistro is sent with 200.
               var oRetorno = oRevenda.SelRegistroGetRevenda(oRevenda, usuario, false);

                return Ok(oRetorno);

            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }



    }
}
