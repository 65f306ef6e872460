/*
 * Serves contact-form and customer-interest data for service records, both read through one
 * FluxoRegistroAtendimentoModulo field. The two actions share the GetDadosInteresse path and are
 * told apart by verb: the GET carries company and contact form in the URL, and the POST carries a
 * DadosInteresseCliente body. Failures go through ExceptionManager, with 500 when it gives no
 * status.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulos;
using MelveLin.DTO.Models.CRM;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/[controller]")]
    [ApiController]
    public class FluxoRegistroAtendimentoController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance, so under the default per-request controller
        /// lifetime no module state outlives one request.
        /// </summary>
        private FluxoRegistroAtendimentoModulo modulo = new FluxoRegistroAtendimentoModulo();

        #region Elementos de Registro Atendimento
        [AcceptVerbs("GET")]
        [Route("GetDadosInteresse/{Empresa}/{FormaContato}")]
        [ProducesResponseType(typeof(List<RetornaFormaContatoModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<RetornaFormaContatoModel>> RetornaFormaContato(int Empresa, int FormaContato)
        {
            try
            {
                // Both route values bind to int. A non-numeric segment fails model binding, and
                // [ApiController] answers 400 before this code runs.
                return Ok(modulo.RetornaFormaContato(Empresa, FormaContato));
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }

        }

        [AcceptVerbs("POST")]
        [Route("GetDadosInteresse/")]
        [ProducesResponseType(typeof(List<string>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<string>> BuscaDadosInteresseCliente(DadosInteresseCliente model)
        {
            try
            {
                // The whole body model is passed on, and the returned list of strings becomes the
                // 200 body.
                return Ok(modulo.BuscaDadosInteresseCliente(model));
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }

        }
        #endregion
    }
}
