/*
 * Exposes a single GET endpoint that asks GerConsultaNumeracoELModulo for the next fiscal document
 * number for a cnpj, series and model and returns it as a string; exceptions are mapped to a
 * status code by the exception manager.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Requests.Geral;

namespace MelveLin.Controllers.Geral
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    [Route("Geral/EL")]
    [ApiController]

    public class GerConsultaBrirazoNumeracaoELController : ControllerBase
    {
        private readonly GerConsultaNumeracoELModulo _moduloNumeracao = new GerConsultaNumeracoELModulo();

        [HttpGet]
        [Route("Consultar/BrirazoNumeracaoDocumentoFiscal/{cnpj}/{serie}/{modelo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        public ActionResult<string> GetNumeracao(string cnpj, string serie, string modelo)
        {
            try
            {
                // All three route segments stay strings, so binding does no parsing and the module
                // receives them exactly as given.
                var numero = _moduloNumeracao.GetProximoNumeracaoDocumentoFiscal(cnpj, serie, modelo);
                return Ok(numero);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                // Only 200 and 412 are declared, yet an exception without a mapped code still
                // produces a 500 here.
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
    }
}
