/*
 * Returns the questionnaire entries for a client number through one GET endpoint backed by a
 * module held in a field. Exceptions go through the shared exception manager, which supplies the
 * status and body, with 500 when it gives no status.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/QuestionarioFluxoAtendimento")]
    [ApiController]
    public class QuestionarioFluxoAtendimentoController : ControllerBase
    {
        /// <summary>
        /// The initializer runs once per controller instance, and ASP.NET Core creates controllers
        /// per request by default.
        /// </summary>
        private readonly QuestionarioFaaModulo Modulo = new QuestionarioFaaModulo();

        #region HttpGet

        [HttpGet]
        [Route("ObterQuestionarioFaa/{cliente}")]
        [ProducesResponseType(200, Type = typeof(List<QuestionarioFaaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<QuestionarioFaaModel>> ObterQuestionarioFaa(int cliente)
        {
            try
            {
                var questionario = Modulo.ObterDadosQuestionarioFaa(cliente);
                return Ok(questionario);
            }
            catch (Exception ex)
            {
                var dadosErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(dadosErro.StatusCode ?? 500, dadosErro.Value);
            }
        }

        #endregion
    }
}
