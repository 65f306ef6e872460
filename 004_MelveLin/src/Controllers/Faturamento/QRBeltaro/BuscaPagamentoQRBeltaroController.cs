/*
 * Exposes four endpoints for QRBeltaro payments: look up a payment, look up payer data for a
 * client, read an order number for an Empresa and Revenda pair, and update a title. Each action
 * builds a fresh BuscaPagamentoQRBeltaroModulo and returns its result with 200. On any exception
 * it passes the error through ExceptionManager and answers with the handler's status code and
 * body.
 */
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Faturamento.QRBeltaro
{
    /// <summary>
    /// Action routes are appended, for example Faturamento/QRBeltaro/Pagto/BuscaInfoPagto/123.
    /// </summary>
    [Route("Faturamento/QRBeltaro/Pagto")]
    [ApiController]
    public class BuscaPagamentoQRBeltaroController : ControllerBase
    {

        [Route("BuscaPagamentoQRBeltaro")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(BuscaPagamentoQRBeltaroResult))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscaPagamentoQRBeltaroResult> BuscaPagamento(BuscaPagamentoQRBeltaroRequest Request)
        {
            // This module is created before the try, so an exception from its constructor is not
            // mapped to the error response here. The other actions create their module inside the
            // try.
            BuscaPagamentoQRBeltaroModulo fatBuscaPagamentoQRBeltaroModulo = new BuscaPagamentoQRBeltaroModulo();
            try
            {
                BuscaPagamentoQRBeltaroResult result = fatBuscaPagamentoQRBeltaroModulo.BuscaPagamentoQRBeltaro(Request);
                return Ok(result);
            }
            catch (Exception ex)
            {
                // The handler's result must be an ObjectResult. Its status code and value become
                // the response, and 500 is used when no status is set.
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [Route("BuscaInfoPagto/{Cliente}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(BuscaInformacaoPagamentoQRBeltaroResult))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscaInformacaoPagamentoQRBeltaroResult> BuscaPagadorQRBeltaro(int Cliente)
        {
            try
            {
                BuscaPagamentoQRBeltaroModulo fatBuscaPagamentoQRBeltaroModulo = new BuscaPagamentoQRBeltaroModulo();
                BuscaInformacaoPagamentoQRBeltaroResult result = fatBuscaPagamentoQRBeltaroModulo.BuscaPagador(Cliente);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        /// <summary>
        /// Example: GET Faturamento/QRBeltaro/Pagto/BuscaOrderNumberext/1/5 passes Empresa 1 and
        /// Revenda 5.
        /// </summary>
        [Route("BuscaOrderNumberext/{Empresa}/{Revenda}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(Int32))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Int32> BuscaOrderNumberext(Int32 Empresa, Int32 Revenda)
        {
            try
            {
                BuscaPagamentoQRBeltaroModulo fatBuscaPagamentoQRBeltaroModulo = new BuscaPagamentoQRBeltaroModulo();
                // The int converts implicitly to ActionResult<Int32> and is sent as a 200 body,
                // just as Ok(value) would be.
                return fatBuscaPagamentoQRBeltaroModulo.BuscaOrderNumberext(Empresa, Revenda);
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        /// <summary>
        /// This action is registered for PUT only. The payload comes from the request body, and the
        /// text the module returns becomes the 200 body.
        /// </summary>
        [Route("AtualizaPagamentoQRBeltaro")]
        [AcceptVerbs("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<String> AtualizaTituloQRBeltaro(AtualizaPagamentoModel Payload)
        {
            try
            {
                BuscaPagamentoQRBeltaroModulo fatBuscaPagamentoQRBeltaroModulo = new BuscaPagamentoQRBeltaroModulo();
                string message = fatBuscaPagamentoQRBeltaroModulo.AtualizaTitulo(Payload);
                return Ok(message);
            }
            catch (Exception ex)
            {
                // This uses the same mapping as the other actions, so a handler status of 400
                // reaches the client as 400, and a missing status as 500.
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }
    }
}
