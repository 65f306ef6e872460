/*
 * Stores a vehicle release checklist. The posted CacRespostaQuestModel goes to
 * ResponderQuestionarioModulo.GravarCheckListVeiculo, and the action then replies with a fixed
 * success text. An exception from the module is mapped through ExceptionManager to a status code,
 * with 500 as the default.
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos {
    [Route("Veiculos/CheckListLiberacao")]
    [ApiController]
    public partial class CheckListLiberacaoController : ControllerBase {
        /// <summary>
        /// This field is shared by every call made on this controller instance.
        /// </summary>
        readonly ResponderQuestionarioModulo responderQuestionarioModulo = new ResponderQuestionarioModulo();

        [AcceptVerbs("POST")]
        [Route("GravarCheckListVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarCheckListVeiculo(CacRespostaQuestModel model) {
            try {
                // The module returns nothing, so success depends only on the call ending without
                // an exception.
                responderQuestionarioModulo.GravarCheckListVeiculo(model);
                return Ok("CheckList Gravado com sucesso!");
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }
        
    }
}
