/*
 * Exposes HTTP endpoints that export customer-related catalogs and manage the schedules for those
 * exports, delegating all work to two application modules. Each export action takes an
 * ExportacaoBaseRequest, passes it unchanged to the catalog module and wraps the returned value in
 * a 200 response. The two schedule actions go to the scheduling module instead. Every action
 * shares one error path: any exception is handed to ExceptionManager.RetornaMensagemDeErro, whose
 * status code and body become the response, falling back to 500 when no status code is given.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application;
using System.Net;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.BeltaroPromo.Agenda;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// All action routes below are relative to this prefix, so for example the country export is
    /// reached at BeltaroPromo/CatalogoClienteExportacao/ExportarPaises.
    /// </summary>
    [Route("BeltaroPromo/CatalogoClienteExportacao")]
    [ApiController]
    public class CatalogoClienteExportacaoController : ControllerBase
    {
        /// <summary>
        /// Constructed inline rather than injected, so each controller instance gets its own
        /// module; under ASP.NET Core's default controller activation this means a fresh module per
        /// request.
        /// </summary>
        private readonly Application.BeltaroPromo.Integracao.Catalogos.ClienteCatalogoModulo clienteCatalogoModulo =
            new Application.BeltaroPromo.Integracao.Catalogos.ClienteCatalogoModulo();

        /// <summary>
        /// Separate module for export scheduling, used only by GravaConfiguracaoAgendamento and
        /// ConsultaAgendamentosExportacaoCliente.
        /// </summary>
        private readonly Application.BeltaroPromo.Integracao.Agendamento.ClienteCatalogoAgendamentoModulo clienteCatalogoAgendamentoModulo =
            new Application.BeltaroPromo.Integracao.Agendamento.ClienteCatalogoAgendamentoModulo();

        const string rota = "BeltaroPromo/CatalogoClienteExportacao";

        /// <summary>
        /// With [ApiController], the complex ExportacaoBaseRequest parameter is bound from the
        /// request body by default.
        /// </summary>
        [HttpPost]
        [Route("ExportarPaises")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarPaises(ExportacaoBaseRequest request)
        {
            try
            {
                // The module's return value is sent as is; no shaping or validation happens in the
                // controller.
                return Ok(clienteCatalogoModulo.ExportarPaises(request));
            }
            catch (Exception ex)
            {
                // The mapping from exception to response is left entirely to ExceptionManager, so
                // the status code a caller sees depends on the exception type it recognises.
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500: a message with StatusCode 208 yields a 208
                // response, while one with null yields 500, each carrying Msg.Value as the body.
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        [HttpPost]
        [Route("ExportarEstados")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarEstados(ExportacaoBaseRequest request)
        {
            try
            {
                return Ok(clienteCatalogoModulo.ExportarEstados(request));
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        /// <summary>
        /// Unlike the country, state, gender and identification-type actions, this one receives a
        /// Task from the module and waits for it synchronously.
        /// </summary>
        [HttpPost]
        [Route("ExportarCidade")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarCidade(ExportacaoBaseRequest request)
        {
            try
            {
                // Reading .Result blocks the request thread until the city export finishes. Any
                // failure inside the task arrives in the catch below as an AggregateException
                // wrapping the original one, and that wrapper is what ExceptionManager receives.
                return Ok(clienteCatalogoModulo.ExportarCidade(request).Result);
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        /// <summary>
        /// Same synchronous pattern as ExportarPaises, calling the gender export.
        /// </summary>
        [HttpPost]
        [Route("ExportarGenero")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarGenero(ExportacaoBaseRequest request)
        {
            try
            {
                return Ok(clienteCatalogoModulo.ExportarGenero(request));
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        /// <summary>
        /// Same synchronous pattern, calling the identification-type export.
        /// </summary>
        [HttpPost]
        [Route("ExportarTipoIdentificacao")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarTipoIdentificacao(ExportacaoBaseRequest request)
        {
            try
            {
                return Ok(clienteCatalogoModulo.ExportarTipoIdentificacao(request));
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        /// <summary>
        /// Same synchronous pattern, calling the customer-type export.
        /// </summary>
        [HttpPost]
        [Route("ExportarTipoCliente")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarTipoCliente(ExportacaoBaseRequest request)
        {
            try
            {
                return Ok(clienteCatalogoModulo.ExportarTipoCliente(request));
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        [HttpPost]
        [Route("ExportarSegmentos")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarSegmentos(ExportacaoBaseRequest request)
        {
            try
            {
                // As with ExportarCidade, the segment export's Task is awaited through .Result, so
                // failures reach the catch wrapped in an AggregateException.
                return Ok(clienteCatalogoModulo.ExportarSegmentos(request).Result);
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        [HttpPost]
        [Route("ExportarClientes")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarClientes(ExportacaoBaseRequest request)
        {
            try
            {
                // The customer export is also awaited through .Result, with the same blocking and
                // the same exception wrapping.
                return Ok(clienteCatalogoModulo.ExportarClientes(request).Result);
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        [HttpPost]
        [Route("ExportarTodosCatalogos")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<BeltaroPromoResponseModel> ExportarTodosCatalogos(ExportacaoBaseRequest request)
        {
            try
            {
                // The combined export is called synchronously. Whatever ordering or aggregation of
                // the individual catalogs it performs happens inside the module, not here.
                return Ok(clienteCatalogoModulo.ExportarTodosCatalogos(request));
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        /// <summary>
        /// The 208 (AlreadyReported) response declared here can only come from the catch path,
        /// because the try path returns Ok. It therefore depends on the module throwing an
        /// exception that ExceptionManager maps to 208.
        /// </summary>
        [HttpPost]
        [Route("GravaConfiguracaoAgendamento")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusCode.AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> GravaConfiguracaoAgendamento(AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // forcarAlteracaoDoMetodo is passed straight through, so whether a conflicting
                // schedule is overwritten is decided by the scheduling module.
                return Ok(clienteCatalogoAgendamentoModulo.GravaConfiguracaoAgendamento(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }

        /// <summary>
        /// Parameterless GET that lists the stored export schedules. The list returned by the
        /// module is serialized directly in the 200 response.
        /// </summary>
        [HttpGet]
        [Route("ConsultaAgendamentosExportacaoCliente")]
        [ProducesResponseType(typeof(List<AgendamentoExportacaoCatalogoModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<AgendamentoExportacaoCatalogoModel>> ConsultaAgendamentosExportacaoCliente()
        {
            try
            {
                return Ok(clienteCatalogoAgendamentoModulo.ObterAgendamentos());
            }
            catch (Exception ex)
            {
                var Msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Msg.StatusCode ?? (int)HttpStatusCode.InternalServerError, Msg.Value);
            }
        }
    }
}
