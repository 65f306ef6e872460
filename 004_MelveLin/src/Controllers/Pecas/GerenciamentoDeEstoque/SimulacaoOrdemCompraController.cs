/*
 * Exposes HTTP endpoints under Pecas/GerenciamentoDeEstoque/SimulacaoOrdemCompra, each delegating
 * to a module and returning its result as 200. No state is kept: every action constructs a new
 * SimulacaoOrdemCompraModulo or PecGrupoModulo for its single call, so nothing carries over
 * between actions or requests. Errors follow one shared path. RetornaMensagemDeErro turns the
 * exception into a status code and body, and 500 is used when it gives no code.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque
{
    [Route("Pecas/GerenciamentoDeEstoque/SimulacaoOrdemCompra")]
    [ApiController]
    public class SimulacaoOrdemCompraController : ControllerBase
    {
        /// <summary>
        /// Takes no parameters and returns the module's SimulacaoOrdemCompraInputVisiveisModel
        /// directly.
        /// </summary>
        [HttpGet]
        [Route("SimulacaoOrdemCompraInputVisiveis")]
        [ProducesResponseType(typeof(SimulacaoOrdemCompraInputVisiveisModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SimulacaoOrdemCompraInputVisiveisModel> SimulacaoOrdemCompraInputVisiveis()
        {
            try
            {
                return Ok(new SimulacaoOrdemCompraModulo().SimulacaoOrdemCompraInputVisiveis());
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // As in the other actions, a null StatusCode from RetornaMensagemDeErro falls back
                // to 500; otherwise the mapped code is sent with Value.
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// The BuscaSelRegistro filter is read from the body and passed unchanged to
        /// PecGrupoModulo. This is the only action here not backed by SimulacaoOrdemCompraModulo.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroGrupo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGrupo(BuscaSelRegistro filtro)
        {
            try
            {
                // The remaining arguments are fixed literals (true, ".", "," and "Grupo"), so
                // callers cannot change them through this endpoint.
                return Ok(new PecGrupoModulo().SelPecGruposMarca(
                    filtro,
                    true,
                    ".",
                    ",",
                    "Grupo"
                ));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Returns the module's list as is. The declared 412 arises only when the exception manager
        /// maps an exception to that code.
        /// </summary>
        [HttpPost]
        [Route("ProcurarSimulacaoOrdemCompra")]
        [ProducesResponseType(typeof(List<SimulacaoOrdemCompraResult>), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<SimulacaoOrdemCompraResult>> ProcurarSimulacaoOrdemCompra(ProcurarSimulacaoOrdemCompraRequest filtro)
        {
            try
            {
                return Ok(new SimulacaoOrdemCompraModulo().ProcurarSimulacaoOrdemCompra(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("ObterDetalhesSimulacao")]
        [ProducesResponseType(typeof(DetalhesSimulacaoModel), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<DetalhesSimulacaoModel> ObterDetalhesSimulacao(ObterDetalhesSimulacaoRequest filtro)
        {
            try
            {
                // null and false are fixed trailing arguments, so the request body is the only
                // input a caller controls here.
                return Ok(new SimulacaoOrdemCompraModulo().ObterDetalhesSimulacao(
                    filtro,
                    null,
                    false
                ));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Accepts the same ObterDetalhesSimulacaoRequest as ObterDetalhesSimulacao but calls
        /// SimularSimulacao, so one body shape serves both endpoints.
        /// </summary>
        [HttpPost]
        [Route("SimularSimulacao")]
        [ProducesResponseType(typeof(SimularSimulacaoModel), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SimularSimulacaoModel> SimularSimulacao(ObterDetalhesSimulacaoRequest filtro)
        {
            try
            {
                return Ok(new SimulacaoOrdemCompraModulo().SimularSimulacao(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Takes its own SimulacaoModeloFrequenciaRequest from the body and returns the module's
        /// SimulacaoModeloFrequenciaModel unchanged.
        /// </summary>
        [HttpPost]
        [Route("SimulacaoModeloFrequencia")]
        [ProducesResponseType(typeof(SimulacaoModeloFrequenciaModel), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SimulacaoModeloFrequenciaModel> SimulacaoModeloFrequencia(SimulacaoModeloFrequenciaRequest filtro)
        {
            try
            {
                return Ok(new SimulacaoOrdemCompraModulo().SimulacaoModeloFrequencia(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }
    }
}
