/*
 * Exposes the response-time measurements kept by ControlaTempoResposta: a GET lists them and a
 * DELETE clears them. The controller holds no state of its own, and both actions work on the same
 * ControlaTempoResposta store, so clearing affects every later listing. Errors go through
 * ExceptionManager, with a 500 fallback.
 */
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("DepuraTempo")]
    [ApiController]
    public class DepuraTempoController : ControllerBase
    {
        /// <summary>
        /// Lista os tempos medidos para que no chamador seja escolhido o que deve ser mostrado. Sempre terá a Quantidade de pontos medidos mais o Tempo de processamento de cada medida
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<DepuraTempoRespostaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<DepuraTempoRespostaModel>> ListaTempos()
        {
            try
            {
                // Returns whatever ListaMedidasDeTempo yields and leaves it to the caller to pick
                // which measurements to display.
                return Ok(ControlaTempoResposta.ListaMedidasDeTempo());
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }
        }

        /// <summary>
        /// Zerar a lista de tempos
        /// </summary>
        [HttpDelete]
        [Route("Zera")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ZeraTempos()
        {
            try
            {
                ControlaTempoResposta.ZeraMedicoes();
                // The fixed confirmation text is sent only after ZeraMedicoes has returned without
                // throwing.
                return Ok("A Lista foi esvaziada");
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }
        }
    }
}
