/*
 * Serves the RazaoTitulos report: two lookups that fill the report's parameter lists, printing the
 * report, and listing, saving and running its schedules. Each action passes its bound request to
 * RazaoTitulosParametrosRelatorioModulo. The two lookups call it statically, and the other actions
 * use the instance in the modulo field; the result goes back in a 200 response. Any exception goes
 * to ExceptionManager.RetornaMensagemDeErro. The caller gets that status code when one is set,
 * otherwise 500, with the mapped value as the body.
 */
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Relatorios.Titulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    /// <summary>
    /// The base route comes from the rota constant because attribute arguments must be compile-time
    /// constants. Each action route is appended to it, so ObterOrdenacao answers at
    /// RazaoTitulos/Relatorio/Parametros/Ordenacao.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class RazaoTituloRelatorioController : ControllerBase
    {
        private const string rota = "RazaoTitulos/Relatorio";

        /// <summary>
        /// This instance serves the print and schedule actions. It is built together with the
        /// controller, and ASP.NET Core normally creates a controller per request, so each request
        /// gets its own module.
        /// </summary>
        private readonly RazaoTitulosParametrosRelatorioModulo modulo = new RazaoTitulosParametrosRelatorioModulo();

        /// <summary>
        /// This is a POST so the paging request can travel in the body. That request holds a filter
        /// and paging data, with SQLPaginacaoDadosAdicionaisVazio as its additional-data type.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Parametros/TipoTitulo")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterTipoTitulo(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            try
            {
                return Ok(RazaoTitulosParametrosRelatorioModulo.ObterTipoTitulo(request));
            }
            catch (Exception exception)
            {
                // The mapper decides the HTTP status for the failure. When it returns none, the ??
                // below falls back to 500, the error code declared on the action.
                var respException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(respException.StatusCode ?? 500, respException.Value);
            }
        }

        /// <summary>
        /// This GET takes no input and returns a plain list rather than a paged result, unlike the
        /// TipoTitulo lookup.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Parametros/Ordenacao")]
        public ActionResult<List<SelRegistroListaFixaModel>> ObterOrdenacao()
        {
            try
            {
                return Ok(RazaoTitulosParametrosRelatorioModulo.ObterOrdenacao());
            }
            catch (Exception exception)
            {
                var respException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(respException.StatusCode ?? 500, respException.Value);
            }
        }


        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<RelRazaoTitulosConversaoResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route(nameof(ImprimirRelatorio))]
        public ActionResult<List<RelRazaoTitulosConversaoResultModel>> ImprimirRelatorio(RelRazaoTitulosRequestModel request)
        {
            try
            {
                // Every print request passes a fixed false as the second argument. The module's
                // list is returned as the response body without changes.
                return Ok(modulo.ObterRegistros(request, false));
            }
            catch (Exception exception)
            {
                var respException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(respException.StatusCode ?? 500, respException.Value);
            }
        }

        [HttpPost]
        [Route(nameof(ObterAgendamentosPaginado))]
        [ProducesResponseType(200, Type = typeof(List<AgendamentoExtracaoDeDadosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<AutshopGerAgendamentosModel<RelRazaoTitulosRequestModel>>> ObterAgendamentosPaginado(SQLPaginacaoRequest<FiltroAgendamentosAutoshopModel, ObterAgendamentosAutoshopModel> request)
        {
            try
            {
                // The type argument RelRazaoTitulosRequestModel makes each listed schedule carry
                // this report's request model, the same type that GravaConfiguracaoAgendamento
                // receives.
                return Ok(modulo.ObterAgendamentosPaginado<RelRazaoTitulosRequestModel>(request));
            }
            catch (Exception exception)
            {
                var respException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(respException.StatusCode ?? 500, respException.Value);
            }
        }


        /// <summary>
        /// The declared 208 response with a dialog-confirmation body can only come from the catch
        /// block, when the mapped exception carries that status. The normal path always answers 200
        /// with the module's string.
        /// </summary>
        [HttpPost]
        [Route(nameof(GravaConfiguracaoAgendamento))]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaConfiguracaoAgendamento(AutshopGerAgendamentosModel<RelRazaoTitulosRequestModel> request)
        {
            try
            {
                return Ok(modulo.GravaConfiguracaoAgendamento(request));
            }
            catch (Exception exception)
            {
                var respException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(respException.StatusCode ?? 500, respException.Value);
            }
        }



        /// <summary>
        /// menu and contador come from the path: ExecutarAgendamento/3/12 calls the module with
        /// menu 3 and contador 12. Under ApiController, a segment that does not parse as int fails
        /// model binding and gets an automatic 400 before this body runs.
        /// </summary>
        [HttpGet]
        [Route(nameof(ExecutarAgendamento)+"/{menu}/{contador}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExecutarAgendamento(int menu, int contador)
        {
            try
            {
                return Ok(modulo.ExecutarAgendamento(menu, contador));
            }
            catch (Exception exception)
            {
                var respException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(respException.StatusCode ?? 500, respException.Value);
            }
        }
    }
}
