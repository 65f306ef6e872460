/*
 * Exposes two MundiPaggModulo operations under the Mundipagg prefix. A POST checkout takes a
 * MundipaggRequestModel from the body, and a GET looks up an order by string id for an empresa and
 * revenda. Both actions return the module result as 200 and send exceptions through the shared
 * ExceptionManager mapping with a 500 fallback.
 */
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("[controller]")]
    [ApiController]
    public partial class MundipaggController : ControllerBase
    {
        private readonly MundiPaggModulo _modulo = new MundiPaggModulo();

        /// <summary>
        /// Returns the non-generic ActionResult, so ResponseCheckoutMundipagg is declared only
        /// through the 200 attribute.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PagamentoCheckoutMundipagg")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseCheckoutMundipagg))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PagamentoCheckoutMundipagg(MundipaggRequestModel model)
        {
            try
            {
                return Ok(_modulo.PagamentoCheckoutMundipagg(model));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// The route tokens are capitalised like the parameters, though route binding ignores case.
        /// The id stays a string and is passed through unparsed; for example,
        /// ObterPedidoMundipagg/1/3/abc gives Empresa=1, Revenda=3 and id "abc".
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterPedidoMundipagg/{Empresa}/{Revenda}/{id}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponsePedidoMundipagg))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterPedidoMundipagg(int Empresa, int Revenda, string id)
        {
            try
            {
                return Ok(_modulo.ObterPedidoMundipagg(Empresa, Revenda, id));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }


    }
}
