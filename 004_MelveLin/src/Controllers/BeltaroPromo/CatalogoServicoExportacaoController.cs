/*
 * Exposes catalogue export and export-scheduling actions over HTTP. The six Exportar actions each
 * hand the body-bound ExportacaoBaseRequest to one shared ServicoCatalogoModulo method and wrap
 * its return value in a 200, while the two scheduling actions save or list schedules through
 * ServicoCatalogoAgendamentoModulo. Every action uses the same catch block, which turns any
 * exception into a status code and body through ExceptionManager.RetornaMensagemDeErro, so no
 * failure escapes the action unhandled.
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

namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// Routes in this controller are built on the "BeltaroPromo/CatalogoServicoExportacao" prefix,
    /// so every action path given below is relative to it.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class CatalogoServicoExportacaoController : ControllerBase
    {
        /// <summary>
        /// Kept as a const because attribute arguments must be compile-time constants; the
        /// class-level Route attribute reads it, and every action route below is appended to it.
        /// </summary>
        private const string rota = "BeltaroPromo/CatalogoServicoExportacao";
        /// <summary>
        /// Both modules are built by field initializers, so each controller instance gets its own
        /// pair rather than sharing them through injection.
        /// </summary>
        private readonly ServicoCatalogoModulo servicoCatalogoModulo = new ServicoCatalogoModulo();
        private readonly ServicoCatalogoAgendamentoModulo servicoCatalogoAgendamentoModulo = new ServicoCatalogoAgendamentoModulo();

        /// <summary>
        /// Exports services; ExportarModelos is the only other action here that blocks on the
        /// module's task.
        /// </summary>
        [HttpPost]
        [Route("ExportarServicos")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoResponseModel> ExportarServicos([FromBody] ExportacaoBaseRequest request)
        {
            try
            {
                // .Result blocks the request thread until the export task finishes, and a fault in
                // that task reaches the catch wrapped in an AggregateException, which is the
                // exception passed to RetornaMensagemDeErro.
                return Ok(servicoCatalogoModulo.ExportarServicos(request).Result);
            }
            catch (Exception e)
            {
                // The mapper decides the status; when it leaves StatusCode null the response falls
                // back to 500, as the next line shows.
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [Route("ExportarCategorias")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoResponseModel> ExportarCategorias([FromBody] ExportacaoBaseRequest request)
        {
            try
            {
                // Unlike services and models, the module's return value is passed to Ok as is,
                // with no .Result.
                return Ok(servicoCatalogoModulo.ExportarCategorias(request));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [Route("ExportarFamilias")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoResponseModel> ExportarFamilias([FromBody] ExportacaoBaseRequest request)
        {
            try
            {
                return Ok(servicoCatalogoModulo.ExportarFamilias(request));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [Route("ExportarMarcas")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoResponseModel> ExportarMarcas([FromBody] ExportacaoBaseRequest request)
        {
            try
            {
                return Ok(servicoCatalogoModulo.ExportarMarcas(request));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [Route("ExportarModelos")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoResponseModel> ExportarModelos([FromBody] ExportacaoBaseRequest request)
        {
            try
            {
                // Blocks on the task the same way as ExportarServicos, so model export failures
                // also arrive wrapped in an AggregateException.
                return Ok(servicoCatalogoModulo.ExportarModelos(request).Result);
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [HttpPost]
        [Route("ExportarCatalogoServico")]
        [ProducesResponseType(typeof(BeltaroPromoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoResponseModel> ExportarCatalogoServico([FromBody] ExportacaoBaseRequest request)
        {
            try
            {
                // Runs the combined export through ExportarTodosCatalogos rather than calling the
                // five single exports from this controller.
                return Ok(servicoCatalogoModulo.ExportarTodosCatalogos(request));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// The try path only ever returns 200, so the declared 208 response with a confirmation
        /// model can only come from the status code that the error mapping chooses.
        /// </summary>
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [HttpPost, Route("GravaConfiguracaoServicoAgendamento")]
        public ActionResult<string> GravaConfiguracaoServicoAgendamento([FromBody] AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                return Ok(servicoCatalogoAgendamentoModulo.GravaConfiguracaoAgendamento(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// A parameterless GET that returns whatever schedule list the scheduling module produces.
        /// </summary>
        [ProducesResponseType(typeof(List<AgendamentoExportacaoCatalogoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [HttpGet, Route("ConsultaAgendamentosExportacaoServico")]
        public ActionResult<List<AgendamentoExportacaoCatalogoModel>> ConsultaAgendamentosExportacaoServico()
        {
            try
            {
                return Ok(servicoCatalogoAgendamentoModulo.ObterAgendamentos());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
    }
}
