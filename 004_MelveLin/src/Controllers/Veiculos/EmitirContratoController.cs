/*
 * Offers document lookup and contract generation for proposals. Each action creates an
 * EmitirContratoModulo and returns its result as a 200, and exceptions are mapped through
 * ExceptionManager to the status it gives, or to 500 when it gives none.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{

    [Route("Veiculos/EmitirContrato")]
    [ApiController]
    public class EmitirContratoController : Controller
    {
        /// <summary>
        /// tipo binds to a char, so the path segment must be one character, as in
        /// SelecionaDocumento/1/X. A longer segment fails binding, and [ApiController] then replies
        /// 400 before the action runs.
        /// </summary>
        [HttpGet]
        [Route("SelecionaDocumento/{empresa}/{tipo}")]
        [ProducesResponseType(200, Type = typeof(List<RetornoGerDocumento>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoGerDocumento>> RetornaGerDocumento(int empresa, char tipo)
        {            
            try
            {
                EmitirContratoModulo propostaModulo = new EmitirContratoModulo();
                return Ok(propostaModulo.RetornaGerDocumento(empresa, tipo));
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        }


        /// <summary>
        /// POST BotaoEmiteContrato takes the request model from the body and returns the module's
        /// string result as the 200 body.
        /// </summary>
        [HttpPost]
        [Route("BotaoEmiteContrato/")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraContrato(EmitirContratoModel request)
        {
            try
            {
                EmitirContratoModulo propostaModulo = new EmitirContratoModulo();
                return Ok(propostaModulo.GeraContrato(request));
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        }
    }
}
