/*
 * Serves the standalone registry of checklist items under Oficina/Cadastro/Checklist/Item, with
 * endpoints to list categories for selection, list all items, and fetch, create, update or delete
 * one. Each action passes its bound input to a single OfiChkItemModulo and returns the module's
 * result as 200. Any exception is converted by ExceptionManager.RetornaMensagemDeErro into the
 * status and body of the response, falling back to 500.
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
    /// This prefix extends the checklist controller's prefix with Item, so the Lista and
    /// CriaRegistro routes here do not collide with the routes of the same name there.
    /// </summary>
    [Route("Oficina/Cadastro/Checklist/Item")]
    [ApiController]
    public class OfiChkItemController : ControllerBase
    {
        /// <summary>
        /// Built per controller instance in the same way as in the checklist controller; every
        /// action below calls this module.
        /// </summary>
        private readonly OfiChkItemModulo modulo = new OfiChkItemModulo();

        /// <summary>
        /// Takes a BuscaSelRegistro filter from the body, unlike SelItem in the checklist
        /// controller, which takes a SelRegistroItem.
        /// </summary>
        [HttpPost]
        [Route("SelCategoria")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoria(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroCategoria(filtro));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A mapped result without a status code becomes 500; otherwise the mapper's code
                // and value are returned as they are.
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// The only GET here and the only action without input, so the module is asked for the item
        /// list with no filter.
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkItemModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkItemModel>> ObterListaChecklistItem()
        {
            try
            {
                return Ok(modulo.ObterListaChecklistItem());
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(OfiChkItemModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiChkItemResultModel> ObterRegistroChecklistItem([FromBody] OfiChkItemBaseModel Identificador)
        {
            try
            {
                // Looks up one item by the base model sent in the body.
                return Ok(modulo.ObterRegistroChecklistItem(Identificador));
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
        public ActionResult<string> CriaRegistroChecklistItem(OfiChkItemModel Registro)
        {
            try
            {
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
        public ActionResult<string> AlteraRegistroChecklistItem(OfiChkItemModel Registro)
        {
            try
            {
                // Update reads the whole OfiChkItemModel from the body, the same type that
                // creation uses, and returns the module's string result.
                return Ok(modulo.AlteraRegistroChecklistItem(Registro));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistro/{ItemChecklist}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroChecklistItem(int ItemChecklist)
        {
            try
            {
                // ItemChecklist is bound from the URL segment, so ExcluiRegistro/12 passes 12; a
                // non-integer segment is rejected with 400 before the module is called.
                return Ok(modulo.ExcluiRegistroChecklistItem(ItemChecklist));
            }
            catch (System.Exception ex)
            {
                ObjectResult mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
    }
}
