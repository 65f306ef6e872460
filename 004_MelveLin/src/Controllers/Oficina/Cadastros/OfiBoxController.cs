/*
 * Exposes HTTP endpoints for workshop box records: listing by empresa, and inserting, changing and
 * deleting a box keyed by empresa, revenda and box number through one module instance. The write
 * actions check their preconditions inside the try block and throw a BeltaroException carrying
 * status 412, so the same catch handles both rule failures and module errors. Every catch passes
 * the exception to ExceptionManager.RetornaMensagemDeErro and replies with the status and body of
 * the result it returns, using 500 when that result has no status. The ProducesResponseType
 * attributes only describe the possible replies for API metadata; they do not change what is
 * returned.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/CadastroDeBox")]
    [ApiController]
    public class OfiBoxController : ControllerBase
    {
        /// <summary>
        /// Created with the controller, which ASP.NET Core builds per request by default; all four
        /// actions share it within that request.
        /// </summary>
        OfiBoxModulo modulo = new OfiBoxModulo();

        [AcceptVerbs("GET")]
        [Route("GetOfiBox/{empresa}")]
        [ProducesResponseType(typeof(List<OfiBoxModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<List<OfiBoxModel>> Get(int empresa)
        {
            try
            {
                // The listing is filtered only by empresa, unlike the other actions, which also
                // take revenda and box.
                return Ok(this.modulo.Get(empresa));
            }
            catch (Exception ex)
            {
                // The manager maps the exception to a status and body; a BeltaroException thrown
                // here carries its own status.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // A null StatusCode on the mapped result falls back to 500, so the reply always
                // carries a status; the body is passed on unchanged.
                return StatusCode(resultado.StatusCode ?? StatusCodes.Status500InternalServerError, resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostOfiBox")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult Post(OfiBoxModel model)
        {
            try
            {
                // Both mechanic rules are decided by the model itself; mechanic 1 is checked
                // first, so a model failing both gets only the mechanic 1 message.
                if (!model.Mecanico1Valido())
                {
                    throw new BeltaroException("O mecânico 1 precisa ser informado.", null, (int?)StatusCodes.Status412PreconditionFailed);
                }

                if (!model.Mecanico2Valido())
                {
                    // Throwing here instead of returning sends this 412 through the same catch and
                    // exception manager as any error from the module.
                    throw new BeltaroException("O tipo de box escolhido requer que o mecânico 2 seja informado.", null, (int?)StatusCodes.Status412PreconditionFailed);
                }
                this.modulo.Post(model);
                return Ok($"{"Oficina Box"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode ?? StatusCodes.Status500InternalServerError, resultado.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutOfiBox/{empresa}/{revenda}/{box}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult Put(OfiBoxModel model, int empresa, int revenda, int box)
        {
            try
            {
                // The existence check comes first: for a box that does not exist and a missing
                // mechanic 1, the reply is 412 "O box informado não existe." and the model rules
                // are never evaluated.
                if (!this.modulo.VerificaBanco(empresa, revenda, box))
                {
                    throw new BeltaroException("O box informado não existe.", null, (int?)StatusCodes.Status412PreconditionFailed);
                }

                if (!model.Mecanico1Valido())
                {
                    throw new BeltaroException("O mecânico 1 precisa ser informado.", null, (int?)StatusCodes.Status412PreconditionFailed);
                }

                if (!model.Mecanico2Valido())
                {
                    throw new BeltaroException("O tipo de box escolhido requer que o mecânico 2 seja informado.", null, (int?)StatusCodes.Status412PreconditionFailed);
                }

                // Reached only when the box exists and both mechanic rules pass.
                this.modulo.Put(model, empresa, revenda, box);
                return Ok($"{"Oficina Box"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode ?? StatusCodes.Status500InternalServerError, resultado.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteOfiBox/{empresa}/{revenda}/{box}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult Delete(int empresa, int revenda, int box)
        {
            try
            {
                // A missing box yields 412 here, so modulo.Delete is never called for it.
                if (!this.modulo.VerificaBanco(empresa, revenda, box))
                {
                    throw new BeltaroException("O box informado não existe.", null, (int?)StatusCodes.Status412PreconditionFailed);
                }

                this.modulo.Delete(empresa, revenda, box);
                return Ok($"{"Oficina Box"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode ?? StatusCodes.Status500InternalServerError, resultado.Value);
            }
        }
    }
}
