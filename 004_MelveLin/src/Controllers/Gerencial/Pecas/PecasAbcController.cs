/*
 * Serves the ABC parts report over HTTP and stores each user's filter defaults for it. Both query
 * endpoints load the saved FiltroPecasAbc for the branch and user, run the same module query with
 * the request, and return one half of the resulting pair: Item1 for Atual, Item2 for Anterior. The
 * filter endpoints save and read those defaults under the route key, so a filter saved through
 * GravaFiltros is what the queries and ObterFiltros load next.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Gerencial.Pecas
{
    [Route("ConsultaGerencial/Pecas/Abc")]
    [ApiController]
    public class PecasAbcController : ControllerBase
    {
        /// <summary>
        /// Key for saving and loading defaults; GravaFiltros, ObterFiltros and both queries all
        /// pass it, so they share one stored filter per branch and user.
        /// </summary>
        private const string rota = "ConsultaGerencial/Pecas/Abc";
        private readonly PecasAbcModulo _modulo;
        public PecasAbcController()
        {
            // Made once per controller instance, and ASP.NET Core builds controllers per request
            // by default, so no module state carries across requests.
            _modulo = new PecasAbcModulo();
        }
        [HttpPost, Route("Atual")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<PecasAbcAtualModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IEnumerable<PecasAbcAtualModel>> ConsultaPecasAbcAtual([FromBody] GerencialConsultaModel cgc, bool mock = false)
        {
            try
            {
                // codigoFilial is split on '.', the part before the dot going in as the first code
                // and the part after as the second, so "3.7" gives 3 and 7; a value without a dot
                // makes the [1] index throw, and the catch below turns that into an error
                // response.
                var filtro = new GerDefault().ObterDefault<FiltroPecasAbc>(cgc.codigoFilial.Split('.')[0].ToInt(), cgc.codigoFilial.Split('.')[1].ToInt(), rota, cgc.codigoUsuario, 0);
                var consolidado = _modulo.ConsultaPecasAbcMesEAnoAtual(cgc, filtro, mock);
                return Ok(consolidado.Item1);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Uses the status code mapped from the exception, falling back to 500 when none is
                // set.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost, Route("Anterior")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<PecasAbcAnteriorModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IEnumerable<PecasAbcAnteriorModel>> ConsultaPecasAbcAnterior([FromBody] GerencialConsultaModel cgc, bool mock = false)
        {
            try
            {
                var filtro = new GerDefault().ObterDefault<FiltroPecasAbc>(cgc.codigoFilial.Split('.')[0].ToInt(), cgc.codigoFilial.Split('.')[1].ToInt(), rota, cgc.codigoUsuario, 0);
                // Runs the same query as Atual and returns only the second element of its result.
                var consolidado = _modulo.ConsultaPecasAbcMesEAnoAtual(cgc, filtro, mock);
                return Ok(consolidado.Item2);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST"), Route("GravaFiltros")]
        public bool GravaFiltrosPecasAbc(GravaFiltrosAbc filtro)
        {
            return GerDefault.GravaDefault(filtro.empresaRevenda.Split('.')[0].ToInt(), filtro.empresaRevenda.Split('.')[1].ToInt(), rota, filtro.codigoUsuario, filtro.pecasAbc);
        }

        [HttpPost, Route("ObterFiltros")]
        public FiltroPecasAbc ObterFiltrosPecasAbc([FromBody] GerencialFiltroPadraoModel filtro)
        {
            return new GerDefault().ObterDefault<FiltroPecasAbc>(filtro.empresaRevenda.Split('.')[0].ToInt(), filtro.empresaRevenda.Split('.')[1].ToInt(), rota, filtro.codigoUsuario, 0);
        }

        [Route("GetSelRegistro"), HttpPost]
        public ActionResult<SelRegistro> GetSelRegistro(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(_modulo.GetSelRegistro(filtro));
            }
            catch (Exception ex)
            {
                // Any failure becomes a 400 carrying only the exception message, without the
                // status mapping the queries use.
                return BadRequest(ex.Message);
            }
        }        
    }
}
