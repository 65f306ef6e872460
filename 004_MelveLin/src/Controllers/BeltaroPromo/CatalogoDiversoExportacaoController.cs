/*
 * Exposes HTTP endpoints under one route prefix that pass an ExportacaoBaseRequest to a
 * diverse-catalog module, one action per export kind, plus two actions that save and list export
 * schedules through a separate scheduling module. Every action has the same shape: call one module
 * method, return its result as a 200 response, and on any exception ask ExceptionManager for a
 * status code and body to send back instead. Both modules are fields created with the controller,
 * so each controller instance owns its own pair and the actions share nothing else.
 */
using MelveLin.Application.BeltaroPromo.Integracao.Agendamento;
using MelveLin.Application.BeltaroPromo.Integracao.Catalogos;
using MelveLin.DTO.Models.BeltaroPromo.Agenda;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// The class route is the constant prefix and each action's Route is appended to it, so
    /// ExportarCanais answers POST BeltaroPromo/CatalogoDiversoExportacao/ExportarCanais.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class CatalogoDiversoExportacaoController : ControllerBase
    {
        /// <summary>
        /// Built inline instead of being received through a constructor, so every controller
        /// instance creates its own export module.
        /// </summary>
        private readonly DiversoCatalogoModulo DiversoCatalogoModulo = new DiversoCatalogoModulo();
        private readonly DiversoCatalogoAgendamentoModulo DiversoCatalogoAgendamentoModulo = new DiversoCatalogoAgendamentoModulo();
        /// <summary>
        /// It has to be a const because attribute arguments must be compile-time constants;
        /// changing it moves every endpoint in this class.
        /// </summary>
        private const string rota = "BeltaroPromo/CatalogoDiversoExportacao";

        [HttpPost]
        [Route("ExportarCanais")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarCanais(ExportacaoBaseRequest request)
        {
            try
            {
                // Ok wraps whatever the module returns in a 200 response; nothing here checks or
                // reshapes the request or the result.
                return Ok(DiversoCatalogoModulo.ExportarCanais(request));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the error model carries no status code the response falls back to 500, and
                // its Value becomes the body, which the attributes declare as
                // BeltaroExceptionModel.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarTipoTransacoes")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarTipoTransacoes(ExportacaoBaseRequest request)
        {
            try
            {
                // Same request type and response shape as ExportarCanais; only the module method
                // differs.
                return Ok(DiversoCatalogoModulo.ExportarTipoTransacoes(request));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost]
        [Route("ExportarLojas")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarLojas(ExportacaoBaseRequest request)
        {
            try
            {
                // The module's result goes out unchanged as the 200 body.
                return Ok(DiversoCatalogoModulo.ExportarLojas(request));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarPagamentos")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarPagamentos(ExportacaoBaseRequest request)
        {
            try
            {
                // Same request type and error handling as the other export actions.
                return Ok(DiversoCatalogoModulo.ExportarPagamentos(request));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost]
        [Route("ExportarTipoPagamentos")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarTipoPagamentos(ExportacaoBaseRequest request)
        {
            try
            {
                // Delegates to the payment-type export; failures take the catch path below.
                return Ok(DiversoCatalogoModulo.ExportarTipoPagamentos(request));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarCatalogoDiverso")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarCatalogoDiverso(ExportacaoBaseRequest request)
        {
            try
            {
                // The route name ExportarCatalogoDiverso maps to ExportarTodosCatalogos, so a
                // single request runs the module's combined export rather than one kind.
                return Ok(DiversoCatalogoModulo.ExportarTodosCatalogos(request));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        #region Parametros de agendamento de Diverso

        /// <summary>
        /// Besides 200 with a string, the contract lists 208 with a confirmation model; since the
        /// try only returns Ok, a 208 can only come from the StatusCode the exception manager
        /// reports in the catch.
        /// </summary>
        [HttpPost]
        [Route("GravaConfiguracaoDiversoAgendamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaConfiguracaoDiversoAgendamento(AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // forcarAlteracaoDoMetodo defaults to false and, as a simple type on an
                // ApiController, binds from the query string while the schedule model binds from
                // the body; both go to the module unchanged.
                return Ok(DiversoCatalogoAgendamentoModulo.GravaConfiguracaoAgendamento(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// A GET with no parameters, unlike the POST actions above.
        /// </summary>
        [HttpGet]
        [Route("ConsultaAgendamentosExportacaoDiverso")]
        [ProducesResponseType(200, Type = typeof(List<AgendamentoExportacaoCatalogoModel>))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AgendamentoExportacaoCatalogoModel>> ConsultaAgendamentosExportacaoDiverso()
        {
            try
            {
                // The module's list is returned as is, so an empty list is still a 200 response.
                return Ok(DiversoCatalogoAgendamentoModulo.ObterAgendamentos());
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same fallback as the export actions: no status code from the error model means
                // 500.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #endregion
    }
}
