/*
 * Exposes HTTP endpoints for checklist categories under Oficina/Cadastro/Checklist/Categoria. Each
 * action hands its input straight to a single OfiChkCategoriaModulo and returns the result with
 * 200. Reading goes through GET Lista and POST ObtemRegistro, and writing through POST
 * CriaRegistro, PUT AlteraRegistro and DELETE ExcluiRegistro/{Categoria}. Every action uses the
 * same try/catch, in which ExceptionManager.RetornaMensagemDeErro turns any exception into a
 * status code and body, so the module reports failures by throwing.
 */
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo.Checklist;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Checklist
{
    [Route("Oficina/Cadastro/Checklist/Categoria")]
    [ApiController]    
    public class OfiChkCategoriaController : ControllerBase
    {
        /// <summary>
        /// Built with the controller instead of injected, so each controller instance owns its
        /// module; it is the only collaborator every action calls.
        /// </summary>
        private readonly OfiChkCategoriaModulo modulo = new OfiChkCategoriaModulo();
        
        #region GET

        /// <summary>
        /// The full path is Oficina/Cadastro/Checklist/Categoria/Lista, because the class route is
        /// put in front of this one.
        /// </summary>
        [HttpGet, Route("Lista")]
        [ProducesResponseType(typeof(List<OfiChkCategoriaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiChkCategoriaModel>> ObterListaChecklistCategoria()
        {
            try
            {
                return Ok(modulo.ObterListaChecklistCategoria());
            }
            catch (Exception ex)
            {
                // When the mapped error carries no status code, GetValueOrDefault falls back to
                // 500, so an unrecognised exception reaches the client as a server error with the
                // mapper's body.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        #endregion

        #region POST

        /// <summary>
        /// A POST that carries the identifier in the request body, not the URL; with ApiController
        /// the complex parameter is bound from the body, and the module returns the full model for
        /// it.
        /// </summary>
        [HttpPost, Route("ObtemRegistro")]
        [ProducesResponseType(typeof(OfiChkCategoriaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OfiChkCategoriaModel> ObterRegistroChecklistCategoria(OfiChkCategoriaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroChecklistCategoria(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// The 200 body is whatever string the module returns for the created record; the
        /// controller adds no text of its own.
        /// </summary>
        [HttpPost, Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroChecklistCategoria(OfiChkCategoriaModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroChecklistCategoria(Registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPut, Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroChecklistCategoria(OfiChkCategoriaModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroChecklistCategoria(Registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Categoria comes from the last path segment; a segment that cannot bind to an int fails
        /// model validation, which ApiController answers with 400 before this method runs.
        /// </summary>
        [HttpDelete, Route("ExcluiRegistro/{Categoria}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroChecklistCategoria(int Categoria)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroChecklistCategoria(Categoria));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        #endregion
    }
}
