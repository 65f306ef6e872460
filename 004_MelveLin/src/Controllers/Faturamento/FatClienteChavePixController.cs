/*
 * Exposes HTTP endpoints to list, create, update and delete a client's Pix keys, plus one that
 * builds dropdown data, and each forwards to the one module instance held in a field. Every action
 * wraps its module call in try/catch. It returns 200 with the module's result, or passes the
 * exception to ExceptionManager.RetornaMensagemDeErro and answers with the status code and body
 * that come back. Actions here do no validation beyond model binding.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento
{
    [Route("[controller]")]
    [ApiController]
    public class FatClienteChavePixController : ControllerBase
    {
        /// <summary>
        /// The module is built directly by this field, not injected, and ASP.NET Core normally
        /// creates a new controller for each request.
        /// </summary>
        private readonly FatClienteChavePixModulo _moduloFatClienteChavePix = new FatClienteChavePixModulo();

        /// <summary>
        /// cliente is an optional query value; when it is left out it arrives as null and goes to
        /// the module unchanged.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaDadosClienteChavePix")]
        [ProducesResponseType(200, Type = typeof(List<FatClienteChavePixModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatClienteChavePixModel>> ObterListaDadosClienteChavePix(int? cliente)
        {
            try
            {
                return Ok(_moduloFatClienteChavePix.ObterListaDadosClienteChavePix(cliente));
            }
            catch (Exception exception)
            {
                ObjectResult erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // When the ObjectResult from the handler has no status code, this falls back to
                // 500, and its Value becomes the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Takes no input and returns whatever dropdown model the module builds.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("DropDownClienteChavePix")]
        [ProducesResponseType(200, Type = typeof(InicializaDropDownModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaDropDownModel> DropDownClienteChavePix()
        {
            try
            {
                return Ok(_moduloFatClienteChavePix.DropDownClienteChavePix());
            }
            catch (Exception exception)
            {
                ObjectResult erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// [ApiController] binds chavePixModel from the request body and returns 400 on its own if
        /// binding fails, before the action runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CadastrarDadosClienteChavePix")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastrarDadosClienteChavePix(FatClienteChavePixModel chavePixModel)
        {
            try
            {
                return Ok(_moduloFatClienteChavePix.CadastrarDadosClienteChavePix(chavePixModel));
            }
            catch (Exception exception)
            {
                ObjectResult erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Update also uses POST and the same model type as create, so the module works out which
        /// record to change from the model's contents.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AtualizarDadosClienteChavePix")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarDadosClienteChavePix(FatClienteChavePixModel chavePixModel)
        {
            try
            {
                return Ok(_moduloFatClienteChavePix.AtualizarDadosClienteChavePix(chavePixModel));
            }
            catch (Exception exception)
            {
                ObjectResult erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Delete uses PUT, with both keys taken from the path; for example, PUT
        /// FatClienteChavePix/ExcluirDadosClienteChavePix/12/3 passes cliente 12 and sequencia 3,
        /// and a segment that is not an int fails binding with a 400.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("ExcluirDadosClienteChavePix/{cliente}/{sequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirDadosClienteChavePix(int cliente, int sequencia)
        {
            try
            {
                return Ok(_moduloFatClienteChavePix.ExcluirDadosClienteChavePix(cliente, sequencia));
            }
            catch (Exception exception)
            {
                ObjectResult erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
