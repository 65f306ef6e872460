/*
 * Exposes process-verification endpoints under one route prefix as an ASP.NET Core API controller.
 * Each of the six actions creates a fresh module instance for its request and passes its input
 * straight to that module. On success the module's return value is wrapped in a 200 response. Any
 * exception is handed to the shared exception manager, and its status code and payload are
 * returned instead. No state is kept between requests, so the actions can be called in any order.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// ApiController binds the complex parameters of the POST actions from the request body. It
    /// also returns 400 on its own when model binding fails, before any action body runs.
    /// </summary>
    [ApiController]
    [Route("FluxoAtendimento/Indicadores/VerificacaoProcessos")]
    public class VerificacaoProcessosFAAController : ControllerBase
    {
        /// <summary>
        /// The route has no type constraint on empresa and revenda. A non-numeric segment therefore
        /// fails binding and gets the automatic 400 instead of reaching the module.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<CarregaProcessoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterProcessos/{empresa}/{revenda}")]
        public ActionResult<List<CarregaProcessoModel>> ObterProcessos(int empresa, int revenda)
        {
            try
            {
                var modulo = new CacProcessoModulo();
                return Ok(modulo.CarregaProcessosDealer(empresa, revenda));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into an ObjectResult, so its Value
                // becomes the error body the client sees.
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ObjectResult.StatusCode is nullable. If the manager leaves it unset, the
                // response falls back to 500; if it sets 412, 412 is sent with the manager's
                // Value.
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// The 412 listed here can only come from the exception manager's status code. The action
        /// itself returns either Ok or whatever status the caught exception maps to.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<MontaChecklistVerificacaoProcessoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ListaCheckList")]
        public ActionResult<List<MontaChecklistVerificacaoProcessoResult>> ListaChecklist(MontaChecklistVerificacaoProcessoRequest pFiltro)
        {
            try
            {
                var modulo = new CacProcessoPerguntasModulo();
                return Ok(modulo.MontaChecklistVerificacaoProcesso(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ResponderChecklist")]
        public ActionResult<string> ResponderChecklist(RespondeVerificacaoProcessoRequest pFiltro)
        {
            try
            {
                var modulo = new CacProcessoPerguntasModulo();
                // The module call returns nothing that is used here. The fixed success text is
                // sent only when the call finishes without throwing.
                modulo.RespondeVerificacaoProcesso(pFiltro);
                return Ok("Checklist preenchido com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(BuscarIndiceGeralAderenciaMensalResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("BuscarIndiceGeralAderenciaMensal")]
        public ActionResult<BuscarIndiceGeralAderenciaMensalResult> BuscarIndiceGeralAderenciaMensal(BuscarIndiceGeralAderenciaMensalRequest pFiltro)
        {
            try
            {
                var modulo = new CacProcessoPerguntasModulo();
                return Ok(modulo.BuscarIndiceGeralAderenciaMensal(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// This endpoint reuses the request type of BuscarIndiceGeralAderenciaMensal, so both
        /// endpoints accept the same body shape.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(BuscaPlanoAcaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("BuscaPlanoAcao")]
        public ActionResult<BuscaPlanoAcaoResult> BuscaPlanoAcao(BuscarIndiceGeralAderenciaMensalRequest pFiltro)
        {
            try
            {
                var modulo = new CacProcessoPerguntasModulo();
                return Ok(modulo.BuscaPlanoAcao(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(CarregaQuesitoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("CarregaQuesito")]
        public ActionResult<CarregaQuesitoResult> CarregaQuesito(CarregaQuesitoRequest pFiltro)
        {
            try
            {
                // Unlike the other five actions, this one calls the VW module from the Fabrica
                // namespace rather than a CRM process module.
                var modulo = new VwbResultadoCssModulo();
                return Ok(modulo.CarregaQuesito(pFiltro));
            }
            catch (Exception ex)
            {
                // The same error mapping as the other actions applies here, with 500 used when no
                // status code is set.
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
    }
}
