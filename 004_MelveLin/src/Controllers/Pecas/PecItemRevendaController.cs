/*
 * Exposes one GET action that returns stock across branches for a stock item within a company,
 * turning any exception from the module into an error response.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/PecItemRevenda")]
    [ApiController]
    public class PecItemRevendaController : ControllerBase
    {
        PecItemRevendaModulo _Modulo = new PecItemRevendaModulo();

        [HttpGet("EstoqueFiliais")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ProvidenciaCompradorModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(String))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ProvidenciaCompradorModel>> EstoqueFiliais(int empresa, int itemEstoque)
        {
            try
            {
                // empresa and itemEstoque arrive as query string values, because the route
                // template has no placeholders for them.
                return Ok(_Modulo.EstoqueFiliais(empresa, itemEstoque));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The status code and body come from RetornaMensagemDeErro. When it supplies no
                // status code, the response falls back to 500.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
