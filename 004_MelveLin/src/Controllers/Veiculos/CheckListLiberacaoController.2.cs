/*
 * Exposes a POST action that passes a vehicle checklist query to responderQuestionarioModulo and
 * returns the result with status 200. On failure it returns the status code and message produced
 * by ExceptionManager, or 500 when none is set. Unlike the Credere controllers, nothing is logged
 * before the error is translated.
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos {
    public partial class CheckListLiberacaoController {
        [AcceptVerbs("POST")]
        [Route("ConsultaCheckListVeiculo")]
        [ProducesResponseType(200, Type = typeof(ConsultaCheckListVeiculoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaCheckListVeiculoResult> ConsultaCheckListVeiculo(global::MelveLin.DTO.Models.CRM.ConsultaCheckListVeiculoRequest request) {
            try {
                return Ok(responderQuestionarioModulo.ConsultaCheckListVeiculo(request));
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }


        }
    }
}
