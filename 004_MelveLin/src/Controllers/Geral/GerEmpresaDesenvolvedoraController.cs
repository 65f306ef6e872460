/*
 * Looks up GerEmpresaDesenvolvedoraModel records from a filter posted to
 * Geral/GerEmpresaDesenvolvedora/BuscaEmpresaDesenvolvedora. The work is handed to a
 * GerEmpresaDesenvolvedoraModelo instance held in a field.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/[controller]")]
    [ApiController]
    public class GerEmpresaDesenvolvedoraController : ControllerBase
    {

        private readonly GerEmpresaDesenvolvedoraModelo modulo = new GerEmpresaDesenvolvedoraModelo();

        /// <summary>
        /// The action is routed as BuscaEmpresaDesenvolvedora though the method is named
        /// RetornaEmpresaDesenvolvedora, and clients use the route name. The 412 response is
        /// declared with no body type; any such status would come from the translated exception.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaEmpresaDesenvolvedora")]
        [ProducesResponseType(200, Type = typeof(List<GerEmpresaDesenvolvedoraModel>))]
        [ProducesResponseType(412, Type = typeof(void))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerEmpresaDesenvolvedoraModel>> RetornaEmpresaDesenvolvedora(BuscaEmpresaDesenvolvedoraRequestModel filtro)
        {
            try
            {
                return Ok(modulo.RetornaEmpresaDesenvolvedora(filtro));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // ?? picks the error's own status and uses 500 only when it is null.
                return StatusCode(msgErro.StatusCode ?? StatusCodes.Status500InternalServerError, msgErro.Value);
            }
        }
    }
}
