/*
 * Exposes the ClassificacaoItens process: reading its inputs, asking confirmation questions,
 * queuing a run, reading its status and cancelling it. Every action calls a static member of
 * ClassificacaoItensModulo, so the controller holds no state and anything a run keeps between
 * calls lives behind that module. The question actions answer with an empty 200 when nothing is
 * thrown. The try/catch actions send dialogs and errors through RetornaMensagemDeErro, with 500 as
 * the fallback status.
 */
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque.Planejamento
{
    public partial class ClassificacaoItensController
    {
        [HttpPost]
        [Route("ObterInputsClassificacaoItens")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(ObterInputsClassificacaoItensResult))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterInputsClassificacaoItensResult> ObterInputsClassificacaoItens(ObterInputsClassificacaoItensRequest request)
        {
            // The request body is passed unchanged, and the module's
            // ObterInputsClassificacaoItensResult goes out inside Ok. The variable returnlinx
            // holds the ObjectResult from the mapper, and its status and value are reused as the
            // error response.
            try { return Ok(ClassificacaoItensModulo.ObterInputsClassificacaoItens(request)); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        [HttpPost]
        [Route("PerguntaClassificaItens")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroDialogConfirmationModel> PerguntaClassificaItens()
        {
            // Returns an empty 200 when the module throws nothing; a confirmation dialog reaches
            // the client only through the exception path, where RetornaMensagemDeErro supplies the
            // status code and body.
            try { ClassificacaoItensModulo.PerguntaClassificaItens(); return Ok(); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        [HttpPost]
        [Route("PerguntaRealizarClassificaItens")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroDialogConfirmationModel> PerguntaRealizarClassificaItens(ClassificacaoItensRequest request)
        {
            // Same endpoint family as PerguntaClassificaItens but passes the request, so the
            // overload that checks the chosen parameters is used; an empty 200 means no question
            // needs to be asked.
            try { ClassificacaoItensModulo.PerguntaClassificaItens(request); return Ok(); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        [HttpGet]
        [Route("BotaoInfoClassifica")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroDialogConfirmationModel> BotaoInfoClassifica()
        {
            // This takes no input and, like the Pergunta actions, returns an empty 200 unless the
            // module throws, even though it is a GET.
            try { ClassificacaoItensModulo.BotaoInfoClassifica(); return Ok(); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        [HttpPost]
        [Route("ClassificaItens")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(string))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ClassificaItens(ClassificaItensRequest request)
        {
            // Only queues the run; the fixed text confirms queuing, not completion. Progress is
            // read through ClassificaItensSituacao or ConsultaStatusExecucao.
            try { ClassificacaoItensModulo.ClassificaItens(request); return Ok("Classificação de Itens adicionada na fila de processos!"); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        [HttpGet]
        [Route("ClassificaItensSituacao")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(string))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ClassificaItensSituacao()
        {
            // The status text comes entirely from ClassificaItensSituacao and is returned as
            // given.
            try { return Ok(ClassificacaoItensModulo.ClassificaItensSituacao()); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        /// <summary>
        /// These process endpoints have no try/catch, so errors skip RetornaMensagemDeErro and its
        /// status code mapping unlike the endpoints above.
        /// </summary>
        [HttpGetBeltaro("ConsultaStatusExecucao")]
        public ActionResult<JsonRespostaModel> ConsultaStatusExecucao()
        {
            // The module's JsonRespostaModel is returned inside Ok with no further shaping in the
            // controller.
            return Ok(ClassificacaoItensModulo.ConsultaStatusExecucao());
        }

        [HttpGetBeltaro("CancelarClassificacao")]
        public ActionResult<string> CancelarClassificacao()
        {
            // The string returned by CancelarClassificacao is the whole response. The controller
            // itself does not check whether a run is queued.
            return Ok(ClassificacaoItensModulo.CancelarClassificacao());
        }
    }
}
