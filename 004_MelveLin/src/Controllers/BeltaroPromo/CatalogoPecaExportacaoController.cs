/*
 * Exposes HTTP endpoints that hand an ExportacaoBaseRequest to a parts-catalog module, one action
 * for each catalog kind plus one that runs them all, and two actions that save and list export
 * schedules through a parts scheduling module. Each action calls one module method and returns its
 * result as a 200 response. Any exception is converted by ExceptionManager into a status code and
 * body, with 500 used when no code comes back. The two modules are fields created with each
 * controller instance, and the only state they hold is what they keep themselves.
 */
using MelveLin.Application.BeltaroPromo.Integracao.Agendamento;
using MelveLin.Application.BeltaroPromo.Integracao.Catalogos;
using MelveLin.DTO.Models.BeltaroPromo.Agenda;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// The prefix BeltaroPromo/CatalogoPecaExportacao plus each action's Route gives the full path,
    /// for example POST BeltaroPromo/CatalogoPecaExportacao/ExportarMarcas.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class CatalogoPecaExportacaoController : ControllerBase
    {
        /// <summary>
        /// Created inline, so each controller instance gets its own parts export module instead of
        /// receiving one from outside.
        /// </summary>
        private readonly PecaCatalogoModulo pecaCatalogoModulo = new PecaCatalogoModulo();
        /// <summary>
        /// The scheduling actions at the end of the class use only this module; the export actions
        /// never touch it.
        /// </summary>
        private readonly PecaCatalogoAgendamentoModulo pecaCatalogoAgendamentoModulo = new PecaCatalogoAgendamentoModulo();
        /// <summary>
        /// Must stay const because it feeds the class Route attribute; renaming it changes every
        /// URL in this controller.
        /// </summary>
        private const string rota = "BeltaroPromo/CatalogoPecaExportacao";

        [HttpPost]
        [Route("ExportarDepartamentos")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarDepartamentos(ExportacaoBaseRequest request)
        {
            try
            {
                // The module result becomes the 200 body unchanged; this action adds no validation
                // of its own.
                return Ok(pecaCatalogoModulo.ExportarDepartamentos(request));
            }
            catch (Exception ex)
            {
                // The exception manager turns the caught exception into a model whose StatusCode
                // and Value shape the error response.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500, which matches the BeltaroExceptionModel
                // response declared for InternalServerError.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarMarcas")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarMarcas(ExportacaoBaseRequest request)
        {
            try
            {
                // Same pattern as ExportarDepartamentos, only the module method differs.
                return Ok(pecaCatalogoModulo.ExportarMarcas(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarFamilias")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarFamilias(ExportacaoBaseRequest request)
        {
            try
            {
                // Errors from the family export take the same catch path as every other action
                // here.
                return Ok(pecaCatalogoModulo.ExportarFamilias(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost]
        [Route("ExportarCategorias")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarCategorias(ExportacaoBaseRequest request)
        {
            try
            {
                // Delegates directly to the category export and returns its result.
                return Ok(pecaCatalogoModulo.ExportarCategorias(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarFornecedores")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarFornecedores(ExportacaoBaseRequest request)
        {
            try
            {
                // Supplier export with the same request type and response contract.
                return Ok(pecaCatalogoModulo.ExportarFornecedores(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarPecas")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarPecas(ExportacaoBaseRequest request)
        {
            try
            {
                // ExportarPecas returns a task, and .Result waits for it so the action stays
                // synchronous; a failure inside the task reaches the catch wrapped in an
                // AggregateException, so the exception manager sees that wrapper rather than the
                // inner exception.
                return Ok(pecaCatalogoModulo.ExportarPecas(request).Result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        [HttpPost]
        [Route("ExportarCatalogoPeca")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoResponseModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoResponseModel> ExportarCatalogoPeca(ExportacaoBaseRequest request)
        {
            try
            {
                // The route ExportarCatalogoPeca calls ExportarTodosCatalogos, so one request runs
                // the module's combined parts export instead of a single kind.
                return Ok(pecaCatalogoModulo.ExportarTodosCatalogos(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }



        #region Parametros de agendamento de Peça

        /// <summary>
        /// The 208 response with a confirmation model can only arise through the catch, because the
        /// try path always returns Ok.
        /// </summary>
        [HttpPost]
        [Route("GravaConfiguracaoPecaAgendamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaConfiguracaoPecaAgendamento(AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // forcarAlteracaoDoMetodo is optional and false by default; as a simple type on an
                // ApiController it binds from the query string while the schedule model binds from
                // the body, and both go to the module unchanged.
                return Ok(pecaCatalogoAgendamentoModulo.GravaConfiguracaoAgendamento(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Read-only GET that takes no parameters and returns the stored parts schedules.
        /// </summary>
        [HttpGet]
        [Route("ConsultaAgendamentosExportacaoPeca")]
        [ProducesResponseType(200, Type = typeof(List<AgendamentoExportacaoCatalogoModel>))]
        [ProducesResponseType((int)HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AgendamentoExportacaoCatalogoModel>> ConsultaAgendamentosExportacaoPeca()
        {
            try
            {
                // The list is returned as the module builds it, so an empty list is still a 200
                // response.
                return Ok(pecaCatalogoAgendamentoModulo.ObterAgendamentos());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same fallback as the other actions: 500 unless the error model supplies a status
                // code.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        #endregion
    }
}
