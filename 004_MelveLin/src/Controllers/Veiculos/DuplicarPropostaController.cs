/*
 * Serves two POST actions for duplicating a proposal, and each one creates a new
 * DuplicarPropostaModulo and returns its result as a 200. The first validates an answer to a
 * question against the posted state. The second performs the copy, using a count and an answer
 * taken from the route. Errors from either become the status and body that ExceptionManager
 * produces, defaulting to 500.
 */
using System;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/DuplicarProposta")]
    [ApiController]
    public class DuplicarPropostaController : Controller
    {
        [HttpPost]
        [Route("ValidaPergunta/{resposta}")]
        [ProducesResponseType(200, Type = typeof(DuplicarPropostaModel))]
        [ProducesResponseType(412, Type = typeof(DuplicarPropostaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DuplicarPropostaModel> ValidacaoPergunta(DuplicarPropostaModel stats, string resposta)
        {
            try
            {
                // A new module is created on every call, so nothing held here carries over from
                // the validation call to the duplication call.
                DuplicarPropostaModulo propostaModulo = new DuplicarPropostaModulo();
                return Ok(propostaModulo.ValidacaoPergunta(stats, resposta));
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        }


        /// <summary>
        /// quantidadeCopias binds from the path as an int, and a non-numeric segment such as "abc"
        /// fails binding, so [ApiController] answers 400 before the action runs.
        /// </summary>
        [HttpPost]
        [Route("DuplicarPropostaClick/{quantidadeCopias}/{resposta}")]
        [ProducesResponseType(200, Type = typeof(DuplicarPropostaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DuplicarClick(DuplicarClickModel stats,int quantidadeCopias, string resposta)
        {
            try
            {
                DuplicarPropostaModulo propostaModulo = new DuplicarPropostaModulo();
                return Ok(propostaModulo.DuplicarClick(stats, quantidadeCopias, resposta));
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        }
    }
}
