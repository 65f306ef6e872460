/*
 * Exposes HTTP endpoints for checklists and for items attached to a checklist. Each action
 * forwards its bound input unchanged to the one OfiChkChecklistModulo instance and wraps the
 * module's return value in a 200 response. Every action catches any exception and hands it to
 * ExceptionManager.RetornaMensagemDeErro, whose ObjectResult supplies the response status (500
 * when it carries none) and body. The actions share no state other than the module reference, and
 * none of them relies on another having run first.
 */
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Checklist
{
    /// <summary>
    /// The class route is prefixed to each action's own Route, so SelItem is reached at
    /// Oficina/Cadastro/Checklist/SelItem. ApiController makes complex parameters that have no
    /// source attribute bind from the body, and it rejects a request whose binding fails with 400
    /// before the action runs.
    /// </summary>
    [Route("Oficina/Cadastro/Checklist")]
    [ApiController]
    public class OfiChkChecklistController : ControllerBase
    {
        /// <summary>
        /// The field initializer builds the module, so each controller instance gets its own module
        /// rather than one resolved from dependency injection.
        /// </summary>
        private readonly OfiChkChecklistModulo modulo = new OfiChkChecklistModulo();

        [HttpPost]
        [Route("SelItem")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroItem(SelRegistroItem filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroItem(filtro));
            }
            catch (System.Exception ex)
            {
                // ExceptionManager decides how an exception maps to a status and a message; this
                // block only forwards that result, and every action below repeats the same
                // pattern.
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result has no status code, 500 is used; a mapped 412, for
                // instance, passes through as 412 with the mapper's body.
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpPost]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkChecklistResultModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkChecklistResultModel>> ObterListaChecklist([FromBody] OfiChkChecklistModel Identificador, bool SomenteComItens = false)
        {
            try
            {
                // This endpoint always passes false as the second argument. Only SomenteComItens
                // varies per request: as a simple type that is not in the route, it is read from
                // the query string and is false when absent.
                return Ok(modulo.ObterListaChecklist(Identificador, false, SomenteComItens));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(OfiChkChecklistResultModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiChkChecklistResultModel> ObterRegistroChecklist([FromBody] OfiChkChecklistBaseModel Identificador)
        {
            try
            {
                // Only the base model serves as the identifier here, while creation and update
                // receive the fuller result model.
                return Ok(modulo.ObterRegistroChecklist(Identificador));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroChecklist(OfiChkChecklistResultModel Registro)
        {
            try
            {
                // Creation returns the module's string result as the 200 body, not the stored
                // record.
                return Ok(modulo.CriaRegistroChecklist(Registro));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistroItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroChecklistItem(OfiChkChecklistItemModel Registro)
        {
            try
            {
                // Adds an item to a checklist through the checklist module using
                // OfiChkChecklistItemModel, a different type and module from the standalone item
                // endpoints in OfiChkItemController.
                return Ok(modulo.CriaRegistroChecklistItem(Registro));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroChecklist(OfiChkChecklistResultModel Registro)
        {
            try
            {
                // The action has no route parameter, so the record to change can only be
                // identified from inside the body, which has the same type that CriaRegistro
                // receives.
                return Ok(modulo.AlteraRegistroChecklist(Registro));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistro/{Checklist}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroChecklist(int Checklist)
        {
            try
            {
                // Checklist comes from the URL segment; a non-numeric segment fails binding, and
                // ApiController answers 400 without calling the module.
                return Ok(modulo.ExcluiRegistroChecklist(Checklist));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistroItem/{Checklist}/{ChecklistItem}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroChecklistItem(int Checklist, int ChecklistItem)
        {
            try
            {
                // Both segments are passed to the module together, so ExcluiRegistroItem/3/7 calls
                // it with checklist 3 and item 7.
                return Ok(modulo.ExcluiRegistroChecklistItem(Checklist, ChecklistItem));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
    }
}
