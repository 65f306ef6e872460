/*
 * Serves questionnaire queries under CRM/ConsultaRespostaQuestionario. There are three endpoints:
 * a posted answer query, a questionnaire selector and a GET that returns a client's status from
 * three integer route values. Each one wraps a single module call in try/catch. Exceptions go
 * through ExceptionManager.RetornaMensagemDeErro, and its StatusCode and Value become the
 * response.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM
{
    [ApiController]
    [Route("CRM/ConsultaRespostaQuestionario")]
    public class CacConsultaRespostaQuestionarioController : ControllerBase
    {
        /// <summary>
        /// Shared by ConsultaRespostaQuestionario and ConsultaCliente; the selector endpoint uses a
        /// static method on a different module instead.
        /// </summary>
        readonly CacConsultaRespostaQuestionarioModulo RespostaQuestionario = new CacConsultaRespostaQuestionarioModulo();

        #region MetodosHTTP

        [AcceptVerbs("POST")]
        [Route("ConsultaRespostaQuestionario")]
        [ProducesResponseType(200, Type = typeof(List<CacConsultaRespostaQuestionarioResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacConsultaRespostaQuestionarioResponse>> ConsultaRespostaQuestionario(CacConsultaRespostaQuestionarioResquest request)
        {
            try
            {
                return Ok(RespostaQuestionario.ConsultaRespostaQuestionario(request));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the mapped error carries no status code, the response falls back to 500.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #endregion

        #region SEL

        [AcceptVerbs("POST")]
        [Route("SelecionaQuestionario")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaQuestionario(CacQuestionarioModulo pFiltro)
        {
            try
            {
                // The column text "Código;Descrição" and both false flags are fixed here, so
                // callers cannot change them. Unlike the selectors in the contact search
                // controller, no execute() call is made before the result is returned.
                return Ok(CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro, false, "Código;Descrição", false));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

		#endregion
		#region METHOD GET

		/// <summary>
		/// Método responsável por buscar a situação de um cliente.
		/// </summary>
		/// <param name="Empresa">Empresa.</param>
		/// <param name="Revenda">Revenda.</param>
		/// <param name="Cliente">Código do Cliente.</param>
		/// <returns>Retorna ActionResult.</returns>
		[AcceptVerbs("GET")]
        [Route("ConsultaCliente/{Empresa}/{Revenda}/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ConsultaCliente(int Empresa, int Revenda, int Cliente)
        {
            try
            {
                // Route segments that do not parse as int fail model binding, and [ApiController]
                // answers those with 400 before this body runs.
                return Ok(RespostaQuestionario.ConsultaCliente(Empresa, Revenda, Cliente));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

		#endregion
	}

}
