/*
 * Provides list, read, create, update and delete endpoints for romaneio printing records. They sit
 * under the top-level route GerImpressaoRomaneio, without the Geral prefix. Every action is a thin
 * pass-through to the one GerImpressaoRomaneioModulo held in a field, and the module's return
 * value becomes the 200 body. Exceptions from any call are translated by
 * ExceptionManager.RetornaMensagemDeErro. Its status code is used when present, so codes such as
 * the documented 412 surface only that way, and 500 is used when none is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Geral
{
    [ApiController]
    [Route("GerImpressaoRomaneio")]
    public class GerImpressaoRomaneioController : ControllerBase
    {
        private readonly GerImpressaoRomaneioModulo modulo = new GerImpressaoRomaneioModulo();

        /// <summary>
        /// Returns every record with no filter; a client that wants a subset uses
        /// ListaPorImpressoras.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<GerImpressaoRomaneioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerImpressaoRomaneioModel>> ListaRegistrosGerImpressaoRomaneio()
        {
            try
            {
                return Ok(modulo.ObterListaGerImpressaoRomaneio());
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode ?? StatusCodes.Status500InternalServerError, msgErro.Value);
            }
        }

        /// <summary>
        /// Uses POST so the printer selection arrives as a GerImpressaoRomaneioRequest body. Which
        /// fields select the printers is defined by that request type and the module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ListaPorImpressoras")]
        [ProducesResponseType(200, Type = typeof(List<GerImpressaoRomaneioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerImpressaoRomaneioModel>> ListaRegistrosGerImpressaoRomaneioPorImpressoras(GerImpressaoRomaneioRequest dados)
        {
            try
            {
                return Ok(modulo.ObterListaGerImpressaoRomaneioPorImpressoras(dados));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode ?? StatusCodes.Status500InternalServerError, msgErro.Value);
            }
        }

        /// <summary>
        /// Fetching one record is a POST whose body is the base model used as the identifier, so
        /// the key fields travel in the body rather than the URL.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(GerImpressaoRomaneioModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GerImpressaoRomaneioModel> ObtemRegistroGerImpressaoRomaneio(GerImpressaoRomaneioBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroGerImpressaoRomaneio(Identificador));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode ?? StatusCodes.Status500InternalServerError, msgErro.Value);
            }
        }

        /// <summary>
        /// The 200 body is whatever string the module returns for the insert; this action adds no
        /// message of its own.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroGerImpressaoRomaneio(GerImpressaoRomaneioModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroGerImpressaoRomaneio(Registro));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode ?? StatusCodes.Status500InternalServerError, msgErro.Value);
            }
        }

        /// <summary>
        /// Update is a PUT with the full model in the body. No id is taken from the route, so the
        /// record to change is identified from the model's own fields.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroGerImpressaoRomaneio(GerImpressaoRomaneioModel registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroGerImpressaoRomaneio(registro));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode ?? StatusCodes.Status500InternalServerError, msgErro.Value);
            }
        }

        /// <summary>
        /// Deletion takes only the integer Id from the path, for example DELETE
        /// GerImpressaoRomaneio/ExcluiRegistroGerImpressaoRomaneio/7. This differs from the
        /// body-based key that ObtemRegistro uses.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistroGerImpressaoRomaneio/{Id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroGerImpressaoRomaneio(int Id)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroGerImpressaoRomaneio(Id));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Uses the same fallback as the other actions: 500 when the translated error has
                // no status.
                return StatusCode(msgErro.StatusCode ?? StatusCodes.Status500InternalServerError, msgErro.Value);
            }
        }


    }
}
