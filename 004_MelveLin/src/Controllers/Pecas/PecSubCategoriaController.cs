/*
 * Exposes HTTP endpoints that read, insert, update and delete sub-category records for a company,
 * with each action passing its route and body values straight to one PecSubCategoriaModulo field
 * and wrapping the outcome in a 200 response. Every action catches any exception and turns it into
 * a status code and body through ExceptionManager.RetornaMensagemDeErro, falling back to 500 when
 * that result carries no status code. The actions share no state besides the module field and can
 * be called in any order.
 */
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Model;
using MelveLin.DTO.Models;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// Route prefix for all actions, so the read maps to GET Pecas/GetPecSubCategoria/{empresa};
    /// for example, Pecas/GetPecSubCategoria/3 binds empresa = 3.
    /// </summary>
    [Route("Pecas")]
    [ApiController]
    public class PecSubCategoriaController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller, and ASP.NET Core activates controllers per request
        /// by default, so each request gets its own module instance.
        /// </summary>
        private readonly PecSubCategoriaModulo modulo = new();

        /// <summary>
        /// The declared 200 type is a list of models, matching what the action returns; clients
        /// generated from these attributes will expect the list shape.
        /// </summary>
        [HttpGet]
        [Route("GetPecSubCategoria/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<PecSubCategoriaModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecSubCategoriaModel>> GetPecSubCategoria(int empresa)
        {
            try
            {
                return Ok(modulo.GetPecSubCategoria(empresa));
            }
            catch (System.Exception lex)
            {
                var badRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(lex);
                // GetValueOrDefault covers a mapped result with no status code: a null StatusCode
                // becomes 500, a mapped 412 stays 412, and the mapped Value becomes the response
                // body.
                return StatusCode(badRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), badRequest.Value);
            }
        }

        [HttpPost]
        [Route("PostPecSubCategoria")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostPecSubCategoria(PecSubCategoriaModel dados)
        {
            try
            {
                modulo.PostPecSubCategoria(dados);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Sub Categoria"));
            }
            catch (System.Exception lex)
            {
                var badRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(lex);
                return StatusCode(badRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), badRequest.Value);
            }
        }

        /// <summary>
        /// Under [ApiController] the complex dados parameter binds from the request body, while
        /// subCategoriaOriginal comes from the route, so the two reach the module as separate
        /// arguments; for example, PUT Pecas/PutPecSubCategoria/12 carries the edited record in the
        /// body.
        /// </summary>
        [HttpPut]
        [Route("PutPecSubCategoria/{subCategoriaOriginal}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutPecSubCategoria(PecSubCategoriaModel dados, int subCategoriaOriginal)
        {
            try
            {
                modulo.PutPecSubCategoria(dados, subCategoriaOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Sub Categoria"));
            }
            catch (System.Exception lex)
            {
                var badRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(lex);
                return StatusCode(badRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), badRequest.Value);
            }
        }

        /// <summary>
        /// Both keys come from the route, so DELETE Pecas/DeletePecSubCategoria/1/7 passes empresa
        /// 1 and subCategoria 7 to the module.
        /// </summary>
        [HttpDelete]
        [Route("DeletePecSubCategoria/{empresa}/{subCategoria}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletePecSubCategoria(int empresa, int subCategoria)
        {
            try
            {
                modulo.DeletePecSubCategoria(empresa, subCategoria);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Sub Categoria"));
            }
            catch (System.Exception lex)
            {
                var badRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(lex);
                return StatusCode(badRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), badRequest.Value);
            }
        }
    }
}
