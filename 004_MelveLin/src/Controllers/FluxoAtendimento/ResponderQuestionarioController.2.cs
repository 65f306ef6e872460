/*
 * Three GET endpoints for answering questionnaires pass their request values straight to static
 * QuestionarioModulo methods and return the result as 200. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose ObjectResult supplies both the status and the
 * body. When that result carries no status code, 500 is used. No state is kept between calls, so
 * the endpoints can be called in any order.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    public partial class ResponderQuestionarioController
    {
        [MethodGroup("Catalogo.Veiculos.CRM")]
        [HttpGet]
        [Route("NovaRespostaQuestionario/{empresa}/{revenda}/{questionario}/{cliente}/{contato}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponderQuestionarioModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponderQuestionarioModel> NovaRespostaQuestionario(int empresa, int revenda, long questionario, int cliente, string chassi, long contato, string veiculo)
        {
            try
            {
                // After the request values the call passes the fixed values 'I', 0L, false and
                // true, so every request through this endpoint uses the same settings for those
                // parameters.
                var model = QuestionarioModulo.GetNovaRespostaQuestionario(empresa, revenda, questionario, cliente, chassi, contato, veiculo, 'I', 0L, false, true);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped result has a status, for example 412, that status is sent with
                // objret.Value as the body. A result whose StatusCode is null falls back to 500
                // with the same body.
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        [HttpGet]
        [Route("GetConfiguracoesQuestionario/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponderQuestionarioModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponderQuestionarioModel> GetConfiguracoesQuestionario(int empresa, int revenda)
        {
            try
            {
                // Configuration is looked up by empresa and revenda only; no questionnaire, client
                // or contact takes part.
                var model = QuestionarioModulo.GetConfiguracoesQuestionario(empresa, revenda);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        [HttpGet]
        [Route("GetQuestionarioRespondido/{empresa}/{resposta}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponderQuestionarioModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponderQuestionarioModel> GetQuestionarioRespondido(int empresa, long resposta)
        {
            try
            {
                // Unlike the other two endpoints, this one needs no revenda: the answer is located
                // by empresa and the answer number resposta alone.
                var model = QuestionarioModulo.GetQuestionarioRespondido(empresa, resposta);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }
    }
}
