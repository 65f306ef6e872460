/*
 * Serves paginated searches over HTTP: five POST actions each pass the JSON body straight to a
 * module object and return its result with status 200. Four actions share one
 * OfiFichaSeguimentoModulo and the checklist action uses an OfiChkLancamentoModulo; both are
 * created in field initializers, so each controller instance gets its own. Every action catches
 * any exception and hands it to ExceptionManager.RetornaMensagemDeErro, whose result supplies both
 * the status code and the response body. No action depends on another or on call order.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop
{
    /// <summary>
    /// The [controller] token becomes the class name without its "Controller" suffix, so routes
    /// look like AutoShop/FichaSeguimentoAutoShop/RetornarConsultaOrdemServicoPaginado; renaming
    /// the class changes every URL.
    /// </summary>
    [Route("AutoShop/[controller]")]
    [ApiController]
    public class FichaSeguimentoAutoShopController : Controller
    {
        /// <summary>
        /// Built once per controller instance and shared by the four RetornarConsulta actions
        /// below.
        /// </summary>
        readonly OfiFichaSeguimentoModulo fichaSeguimentoModulo = new OfiFichaSeguimentoModulo();

        /// <summary>
        /// The ProducesResponseType attributes only describe responses for API documentation; what
        /// is actually returned comes from the try/catch body.
        /// </summary>
        [HttpPost]
        [Route("RetornarConsultaOrdemServicoPaginado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<FichaSeguimentoOrdemServicoResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FichaSeguimentoOrdemServicoResult>> RetornarConsultaOrdemServicoPaginado([FromBody] SQLPaginacaoRequest<FiltroFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            try
            {
                return Ok(fichaSeguimentoModulo.RetornarConsultaOrdemServicoPaginado(request));
            }
            catch (Exception ex)
            {
                // Any exception thrown by the module, of whatever type, lands here, so the 500 in
                // the fallback below applies to all of them.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager's result has no status code, 500 is used, e.g. StatusCode null
                // gives 500 with retorno.Value as the body; otherwise its own code, such as 412,
                // is returned unchanged.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Same shape as the order-of-service query, but the filter type and result type differ;
        /// the catch block maps errors the same way.
        /// </summary>
        [HttpPost]
        [Route("RetornarConsultaReparosPendentesPaginado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<FichaSeguimentoReparosPendentesResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FichaSeguimentoReparosPendentesResult>> RetornarConsultaReparosPendentesPaginado([FromBody] SQLPaginacaoRequest<FiltroReparosPendentesFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            try
            {
                return Ok(fichaSeguimentoModulo.RetornarConsultaReparosPendentesPaginado(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Follows the same pattern: the request goes unchanged to the shared module and its paged
        /// result is returned with 200.
        /// </summary>
        [HttpPost]
        [Route("RetornarConsultaServicosRealizadosPaginado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<FichaSeguimentoServicosRealizadosResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FichaSeguimentoServicosRealizadosResult>> RetornarConsultaServicosRealizadosPaginado([FromBody] SQLPaginacaoRequest<FiltroServicosRealizadosFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            try
            {
                return Ok(fichaSeguimentoModulo.RetornarConsultaServicosRealizadosPaginado(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Follows the same pattern, with the movements filter and result types.
        /// </summary>
        [HttpPost]
        [Route("RetornarConsultaDeMovimentosPaginado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<FichaSeguimentoMovimentosResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FichaSeguimentoMovimentosResult>> RetornarConsultaDeMovimentosPaginado([FromBody] SQLPaginacaoRequest<FiltroMovimentosFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            try
            {
                return Ok(fichaSeguimentoModulo.RetornarConsultaDeMovimentosPaginado(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }



        /// <summary>
        /// Separate module instance used only by the checklist action below; it shares no state
        /// with fichaSeguimentoModulo.
        /// </summary>
        readonly OfiChkLancamentoModulo modulo = new OfiChkLancamentoModulo();

        /// <summary>
        /// Método para Consular Os Checklist de acordo com o filtro
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>Status 200 - Lista de Checklist</returns>
        [HttpPost]
        [Route("ObterListaOfiChkLancamentoStatusPaginado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<OfiChkLancamentoChecklistStatusModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<OfiChkLancamentoChecklistStatusModel>> ObterListaOfiChkLancamentoStatusPaginado([FromBody] SQLPaginacaoRequest<FiltroCheckListFichaSeguimentoAutoShopModel, OfiChkLancamentoFiltroModel> pFiltro)
        {
            try
            {
                return Ok(modulo.ObterListaOfiChkLancamentoStatusPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                // Errors are mapped the same way as in the other actions, falling back to 500 when
                // no status code is given.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        
    }
}
