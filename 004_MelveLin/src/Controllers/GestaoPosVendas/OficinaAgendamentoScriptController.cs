/*
 * Exposes one GET endpoint that returns the cac_caa_script configuration list from
 * CacCaaScriptModulo. Exceptions are turned into the status code and body chosen by
 * ExceptionManager.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.GestaoPosVendas
{
    [ApiController]
    [Route("GestaoPosVendas/Agendamento/Script")]
    public class OficinaAgendamentoScriptController : ControllerBase
    {
        /// <summary>Busca a lista de configurações do cac_caa_script</summary>
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("ObterConfiguracoesScript")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<CacCaaScriptModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacCaaScriptModel>> ObterConfiguracoesScript()
        {
            try
            {
                // A new module is built per call and always asked with 'C', so this route never
                // returns configurations for any other value of that argument.
                return Ok(new CacCaaScriptModulo().ObterConfigScript('C'));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }
    }
}
