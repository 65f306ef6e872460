/*
 * Serves one GET endpoint that returns the reception board for the Empresa, Revenda, Usuario and
 * Data route values, which are passed unchanged to a module created in the constructor. Any
 * exception goes through the shared exception manager, which supplies both the status code and the
 * response body.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Results.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection.Metadata;
using System;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/QuadroRecepcao")]
    [ApiController]
    public class QuadroRecepcaoController : ControllerBase
    {
        private readonly QuadroRecepcaoModulo quadroRecepcaoModulo;

        #region construtor
        public QuadroRecepcaoController()
        {
            quadroRecepcaoModulo = new QuadroRecepcaoModulo();
        }
        #endregion

        #region métodos Http
        [HttpGet("{Empresa}/{Revenda}/{Usuario}/{Data}")]
        [ProducesResponseType(200, Type = typeof(QuadroRecepcaoResult))]
        [ProducesResponseType(403, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<QuadroRecepcaoResult> ObterQuadroRecepcao(int Empresa, int Revenda, int Usuario, DateTime Data)
        {
            try
            {
                return Ok(quadroRecepcaoModulo.ObterQuadroRecepcao(Empresa, Revenda, Usuario, Data));
            }
            catch (Exception ex)
            {
                var dadosErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable. When the manager leaves it null, the response falls back
                // to 500 and still carries the manager's Value as its body.
                return StatusCode(dadosErro.StatusCode ?? 500, dadosErro.Value);
            }

        }
        #endregion
    }
}
