/*
 * Serves one POST endpoint that forwards a BuscaContatosAndamentoRequest to CacContatoModulo and
 * returns its list. Any exception becomes the status code and body chosen by ExceptionManager.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.CRM;
using MelveLin.CRM.Modulo;

namespace MelveLin.Controllers.GestaoPosVendas
{
    [ApiController]
    [Route("GestaoPosVendas/Agendamento/ContatosAndamento")]
    public class OficinaAgendamentoContatosAndamentoController : ControllerBase
    {
        /// <summary>
        /// Created with the controller, and ASP.NET Core builds a controller per request, so each
        /// request works with its own CacContatoModulo instance.
        /// </summary>
        private CacContatoModulo cacContatoModulo = new CacContatoModulo();
        /// <summary>Busca os contatos de agendamento e seus respectivos contatos referente aos</summary> 
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("BuscaContatosAndamento")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<BuscaContatosAndamentoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaContatosAndamentoResult>> BuscaContatosAndamento(BuscaContatosAndamentoRequest model)
        {
            try
            {
                return Ok(cacContatoModulo.BuscaContatosAndamento(model));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // RetornaMensagemDeErro may leave StatusCode null; GetValueOrDefault(500) turns
                // that case into a 500 response, with the mapped Value as the body.
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }
    }
}
