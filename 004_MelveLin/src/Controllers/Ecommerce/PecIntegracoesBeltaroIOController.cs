/*
 * Exposes one GET endpoint that takes an integration id from the query string and asks
 * TestaConexaoEcommerce to test communication with the connector for it. The result is returned as
 * a list of ValidaApplicationIdsFilaResponse. Any exception is turned into an error response by
 * ExceptionManager.
 */
using MelveLin.Application.Ecommerce;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Ecommerce
{
    [Route("Ecommerce/PecIntegracoesBeltaroIOController")]
    [ApiController]
    public class PecIntegracoesBeltaroIOController : ControllerBase
    {
        readonly TestaConexaoEcommerce testaConexaoEcommerce = new TestaConexaoEcommerce();
        private const string rota = "Ecommerce/PecIntegracoesBeltaroIOController";

        [HttpGet]
        [Route("ValidaApplicationIdsFila")]
        [ProducesResponseType(200, Type = typeof(List<ValidaApplicationIdsFilaResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<ValidaApplicationIdsFilaResponse>> ValidaApplicationIdsFila([FromQuery] int idIntegracao)
        {
            try
            {
                // The result is cast to List<ValidaApplicationIdsFilaResponse>; if the returned
                // object is of another type, the cast throws and the catch below answers instead.
                var retorno = (List<ValidaApplicationIdsFilaResponse>)testaConexaoEcommerce.TestaComunicaoConector(idIntegracao);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }









    }
}
