/*
 * Exposes HTTP endpoints that drive RetailOrderModulo: two build PDF files, one for a proposal and
 * one for a DANFE invoice, one fetches retail order information for a date string, and two push
 * order details or delivery data without any request input. Every action follows the same pattern
 * of creating a module, calling one method and wrapping its result in Ok. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, which decides the status code and error body, with 500
 * used when no code is given. The actions share no fields, so they can be called in any order.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.DTO.Models.Veiculo.Proposta;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

namespace MelveLin.Controllers.Fabrica.PRIRALOR
{
    /// <summary>
    /// Routes resolve under Fabrica/PRIRALOR/RetailOrder. Each action builds a fresh RetailOrderModulo
    /// per request, so no state is shared between calls.
    /// </summary>
    [Route("Fabrica/PRIRALOR/[controller]")]
    [ApiController]
    public class RetailOrderController : ControllerBase
    {
        /// <summary>
        /// Synchronous action: the PDF is produced on the request thread, and the request model
        /// arrives in the JSON body.
        /// </summary>
        [HttpPost]
        [Route("ImprimeProposta")]
        [ProducesResponseType(200, Type = typeof(InfoPdfPriralor))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InfoPdfPriralor> GeraArquivoPdfProposta(ImprimirPropostaRequestModel request)
        {
            try
            {
                RetailOrderModulo RetailOrderModulo = new RetailOrderModulo();
                return Ok(RetailOrderModulo.GeraArquivoPdfProposta(request));
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
        
        /// <summary>
        /// The DANFE request model is read from the body. The module call is awaited, so a failure
        /// in the asynchronous work is rethrown here and reaches the catch block instead of
        /// escaping as a faulted task.
        /// </summary>
        [HttpPost]
        [Route("ImprimeDanfe")]
        [ProducesResponseType(200, Type = typeof(InfoPdfPriralor))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<InfoPdfPriralor>> GeraArquivoPdfDanfe(BuscaDanfeModel request)
        {
            try
            {
                RetailOrderModulo RetailOrderModulo = new RetailOrderModulo();
                var response = await RetailOrderModulo.GeraArquivoPdfDanfe(request);
                return Ok(response);
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }

        
        /// <summary>
        /// dataAtualParam is a simple string, so it is bound from the query string and can arrive
        /// null or empty when omitted; any validation of its format happens in the module.
        /// </summary>
        [HttpGet]
        [Route("BuscaInformacoesRetailOrder")]
        [ProducesResponseType(200, Type = typeof(RetailOrderDmsModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<ResponseModel<RetailOrderDmsModel>>> BuscaInformacoesRetailOrder(string dataAtualParam)
        {
            try
            {
                RetailOrderModulo RetailOrderModulo = new RetailOrderModulo();
                // The module's ResponseModel wrapper is returned whole inside Ok, so callers see
                // the wrapper and not a bare RetailOrderDmsModel.
                var response = await RetailOrderModulo.BuscaInformacoesRetailOrder(dataAtualParam);
                return Ok(response);
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
        
        /// <summary>
        /// Takes no parameters; the data to send is gathered by the module itself, so a plain POST
        /// with an empty body triggers the send.
        /// </summary>
        [HttpPost]
        [Route("EnviaDetailsRetailOrder")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<ResponseModel<OrderDetailModelApi>>> SendRetailOrderDetailsData()
        {
            try
            {
                RetailOrderModulo RetailOrderModulo = new RetailOrderModulo();
                var response = await RetailOrderModulo.SendRetailOrderDetailsData();
                return Ok(response);
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
        
        /// <summary>
        /// Mirrors EnviaDetailsRetailOrder: no input, the module collects and sends the delivery
        /// data, and its ResponseModel is returned as is.
        /// </summary>
        [HttpPost]
        [Route("EnviaDeliveryRetailOrder")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<ResponseModel<OrderDetailModelApi>>> SendRetailOrderDeliveryData()
        {
            try
            {
                RetailOrderModulo RetailOrderModulo = new RetailOrderModulo();
                var response = await RetailOrderModulo.SendRetailOrderDeliveryData();
                return Ok(response);
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
    }
}
