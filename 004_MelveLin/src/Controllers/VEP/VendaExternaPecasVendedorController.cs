/*
 * Serves the seller view of external parts sales under the VendaExternaPecas/VisaoVendedor route:
 * the seller's portfolio and its details, an at-a-glance management summary, and reading and
 * saving configuration parameters. Each action passes its route and query values directly to one
 * of three module fields and returns the module's result with 200 OK. All actions share one error
 * path, turning any exception into the status code and body built by
 * ExceptionManager.RetornaMensagemDeErro. No state is shared between calls, and the endpoints can
 * be called in any order.
 */
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;


namespace MelveLin.Controllers.VEP
{
    [Route("VendaExternaPecas/VisaoVendedor")]
    [ApiController]
    public partial class VendaExternaPecasVendedorController : ControllerBase
    {
        #region Instâncias

        /// <summary>
        /// The modules are created with the controller rather than injected. Because ASP.NET Core
        /// builds a new controller for each request by default, each request gets fresh module
        /// instances.
        /// </summary>
        readonly VisaoGeralVendedorModulo ModuloVendedor = new();

        readonly GestaoAVistaVendedorVepModulo ModuloGestaoAVista = new();

        readonly ParametrosConfiguracaoVepModulo ModuloParametros = new();

        #endregion

        /// <summary>
        /// Only empresa, revenda and usuario come from the path. With ApiController, the optional
        /// vendedor and dataProcessamento are bound from the query string, and they reach the
        /// module as null when left out.
        /// </summary>
        [HttpGet, Route("Carteira/{empresa}/{revenda}/{usuario}")]
        [Obsolete("Substituir pelo end-point VendaExternaPecas/VisaoVendedor/Carteira")]
        [ProducesResponseType(typeof(VisaoGeralVendedorModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<VisaoGeralVendedorModel> ObterCarteiraDoVendedor(int empresa, int revenda, int usuario, int? vendedor = null, DateTime? dataProcessamento = null)
        {
            try
            {
                var resultado = ModuloVendedor.ObterCarteiraDoVendedor(empresa, revenda, usuario, vendedor, dataProcessamento);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resultadoExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // The null-forgiving operator only silences the compiler warning.
                // GetValueOrDefault does the real work: if the mapped result has no status code,
                // the response falls back to 500. If it carries a code, for example 400, that code
                // is sent with resultadoExcecao.Value as the body.
                return StatusCode(resultadoExcecao.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), resultadoExcecao.Value);
            }
        }

        [HttpGet, Route("DetalhesCarteira/{empresa}/{revenda}/{usuario}")]
        [Obsolete("Substituir pelo end-point VendaExternaPecas/VisaoVendedor/DetalhesCarteira")]
        [ProducesResponseType(typeof(DetalhamentoVisaoGeralVendedorModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<DetalhamentoVisaoGeralVendedorModel> GetDetalhesCarteiraDoVendedor(int empresa, int revenda, int usuario, DateTime? dataProcessamento = null)
        {
            try
            {
                // Unlike the portfolio action, this one takes no vendedor filter, so the details
                // are always looked up by the usuario from the path.
                var resultado = ModuloVendedor.ObtemDetalhamentoVendedorUsuario(empresa, revenda, usuario, dataProcessamento);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resultadoExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultadoExcecao.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), resultadoExcecao.Value);
            }
        }

        [HttpGet, Route("GestaoAVista/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(GestaoAVistaVendedorVepModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<GestaoAVistaVendedorVepModel> GetGestaoAVista(int empresa, int revenda, int usuario, DateTime? dataProcessamento = null)
        {
            try
            {
                // The fixed true is passed as the module's fifth argument. Only the Resultado
                // property of the returned object is sent to the client, and anything else it
                // carries is dropped.
                var resultado = ModuloGestaoAVista.ObtemGestaoVistaVendedorVep(empresa, revenda, usuario, dataProcessamento, true).Resultado;

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resultadoExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultadoExcecao.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), resultadoExcecao.Value);
            }
        }

        [HttpGet, Route("ParametrosConfiguracao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(ParametrosConfiguracaoVepModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ParametrosConfiguracaoVepModel> ObtemParametrosConfiguracao(int empresa, int revenda, int usuario)
        {
            try
            {
                // The module's return value is sent as is, with no wrapper property to unwrap as
                // in GetGestaoAVista.
                return Ok(ModuloParametros.ObtemConfiguracoesVep(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var resultadoExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultadoExcecao.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), resultadoExcecao.Value);
            }
        }

        /// <summary>
        /// Because the controller has ApiController, the complex filtro parameter is bound from the
        /// JSON request body. With ApiController, an invalid model is rejected with 400 before this
        /// method runs.
        /// </summary>
        [HttpPost, Route("GravaConfiguracao")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> GravaFiltros(ParametrosConfiguracaoVepModel filtro)
        {
            try
            {
                // Whatever string the module returns becomes the 200 body, and a failed save
                // reaches the client only as an exception handled below.
                return Ok(ModuloParametros.GravaConfiguracoesVep(filtro));
            }
            catch (Exception ex)
            {
                var resultadoExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultadoExcecao.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), resultadoExcecao.Value);
            }
        }
    }
}
