/*
 * Exposes the vehicle tab as HTTP endpoints, where each action is a thin wrapper that creates a
 * new module object for the request, passes the route or body input straight through, and returns
 * the result with status 200. Reads serve vehicle lists, selection grids, vehicle types and
 * optionals, while the two writes update a vehicle or an optional's situation and answer with a
 * fixed confirmation text. No state is kept between calls, so the actions can be called in any
 * order. Every failure goes through the same catch block, which turns the exception into a status
 * code and body.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// Action routes are appended to this prefix, so a client with id 42 is read with GET
    /// Veiculos/ConsultaAbaVeiculos/GetVeiculosCliente/42. Because of ApiController, complex
    /// parameters on POST actions are bound from the JSON body, and an invalid model is rejected
    /// with 400 before the action body runs.
    /// </summary>
    [Route("Veiculos/ConsultaAbaVeiculos")]
    [ApiController]
    public class ConsultaAbaVeiculosController : ControllerBase
    {
        [AcceptVerbs("GET")]
        [Route("GetVeiculosCliente/{cliente}")]
        [ProducesResponseType(200, Type = typeof(List<VeiculoCliente>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiculoCliente>> GetVeiculosCliente(int cliente)
        {
            // The route segment must parse as int, otherwise binding fails and the module is never
            // called. The second argument is always passed as null from here.
            try { return Ok(new OfiFichaSeguimentoModulo().AbreVeiculos(cliente, null)); }
            catch (System.Exception ex)
            {
                // Every action shares this mapping: the exception manager builds the response, and
                // a missing status code falls back to 500, so an error without its own code still
                // surfaces as a server error.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiModelo(VeiModeloModulo modulo)
        {
            // The body-bound object is only used as the filter argument for a separate new
            // instance, and the remaining arguments are fixed for this endpoint.
            try { return Ok(new VeiModeloModulo().SelRegistroVeiModelo(modulo, false, "", false, false, false)); }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiCor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCor(VeiCorModulo modulo)
        {
            // Calls the available-colours variant instead of a plain colour selection.
            try { return Ok(new VeiCorModulo().SelRegistroVeiCorDisponiveis(modulo, false)); }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCombustivel(VeiCombustivelModulo modulo)
        {
            // The numeric argument is constant here, so callers cannot change it through this
            // endpoint.
            try { return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivel(modulo, 1, false)); }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterTipoVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<TipoVeiculoSelecaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoVeiculoSelecaoModel>> ObterTipoVeiculo()
        {
            try { return Ok(new VeiVeiculoModulo().ObterTipoVeiculo(false)); }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("DadosVeiculoOpcional/{chassi}")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionaisVeiculo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionaisVeiculo>> DadosVeiculoOpcional(string chassi)
        {
            // An empty chassi never reaches this point because the route needs a non-empty
            // segment.
            try { return Ok(new VeiOpcionalModeloModulo().DadosVeiculoOpcional(chassi)); }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroDadosVeiculoOpcional")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDadosVeiculoOpcional(SelecionaOpcionaisVeiculoSelRegistro pFiltro)
        {
            try { return Ok(new VeiOpcionalModeloModulo().SelRegistroDadosVeiculoOpcional(pFiltro)); }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravarVeiculo/{usuarioLogado}/{cliente}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarVeiculo(AtualizarDadosVeiculo veiculo, int usuarioLogado, int cliente)
        {
            try
            {
                // The success text is built only after this call returns, so any exception it
                // throws skips the message and goes to the catch block.
                new OfiFichaSeguimentoModulo().AtualizarDadosVeiculo(veiculo, usuarioLogado, cliente);
                // Produces the fixed text "Veículo alterado com sucesso!" and does not echo any
                // field of the saved vehicle.
                return Ok(string.Format("{0} alterado com sucesso!", "Veículo"));
            }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AlteraOpcional")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraOpcional(AlteraSituacaoFichaRequest model)
        {
            try
            {
                // The request model is passed unchanged, and success means only that no exception
                // was thrown.
                new OfiFichaOpcionalModulo().AlteraSituacaoFicha(model);
                // Returns the same confirmation pattern as GravarVeiculo, with "Opcional" in place
                // of "Veículo".
                return Ok(string.Format("{0} alterado com sucesso!", "Opcional"));
            }
            catch (System.Exception ex)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
    }
}
