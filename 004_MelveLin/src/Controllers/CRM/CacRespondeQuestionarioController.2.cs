/*
 * Supports answering questionnaires: starting one from a workshop visit, loading the vehicle data,
 * the questions and the questionnaire, and saving the answers. The first action builds a new
 * ResponderQuestionarioModulo on each call, and the others call QuestionarioModulo. Every action
 * wraps its module call in the same try/catch, which maps exceptions with
 * ExceptionManager.RetornaMensagemDeErro and falls back to 500 when the result has no status code.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    public partial class CacRespondeQuestionarioController
    {
        /// <summary>
        /// Receives the workshop visit request, and the module's result is returned with 200
        /// without changes.
        /// </summary>
        [HttpPost]
        [Route("AtendimentoOficinaResponderQuestionario")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(AtendimentoOficinaResponderQuestionarioResult))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<AtendimentoOficinaResponderQuestionarioResult> AtendimentoOficinaResponderQuestionario(AtendimentoOficinaResponderQuestionarioRequest model)
        {
            try
            {
                // A new module is created per call, so nothing held by the module carries over
                // between requests to this action.
                return this.Ok(value: new ResponderQuestionarioModulo().AtendimentoOficinaResponderQuestionario(model));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // GetValueOrDefault(500) works like the ?? 500 used elsewhere: an ObjectResult
                // without a status still becomes a 500 response.
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("RetornaDadosVeiculo")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(VeiResponderQuestionario))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<VeiResponderQuestionario> RetornaDadosVeiculo(VeiResponderQuestionarioRequest request)
        {
            try
            {
                // Only 200 and 500 are declared here. Any other status that ExceptionManager picks
                // is still sent as is.
                return this.Ok(QuestionarioModulo.BuscaDadosVeiculo(request));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("BuscaQuestoesQuestionario")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(List<QuestaoCompletaModel>))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<List<QuestaoCompletaModel>> BuscaQuestoesQuestionario(BuscaQuestoesQuestionarioRequest request)
        {
            try
            {
                // Whatever list the module returns, including an empty one, is sent as a 200.
                return this.Ok(QuestionarioModulo.BuscaQuestoesQuestionario(request));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("RetornaQuestionario")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(ResponderQuestionarioModel))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<ResponderQuestionarioModel> RetornaQuestionario(RetornaQuestionarioModel request)
        {
            try
            {
                // Ok always answers 200, so the declared 412 can only come from the status that
                // ExceptionManager sets in the catch below.
                return this.Ok(QuestionarioModulo.RetornaQuestionario(request));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("GravarQuestionario")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<String> GravarQuestionario(CacRespostaQuestModel request)
        {
            try
            {
                // The save returns nothing. Reaching the next line only means it did not throw.
                QuestionarioModulo.GravarQuestionario(request);
                // The text is fixed: "Resposta de Questionário alterado com sucesso!". It is the
                // same whatever was saved.
                return this.Ok(string.Format("{0} alterado com sucesso!", "Resposta de Questionário"));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }
    }
}
