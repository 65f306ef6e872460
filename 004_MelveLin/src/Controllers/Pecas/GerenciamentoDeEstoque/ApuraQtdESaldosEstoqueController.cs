/*
 * Exposes HTTP endpoints under Pecas/GerenciamentoDeEstoque/ApuraQtdESaldosEstoque. Each endpoint
 * hands its request straight to a module object and wraps the result in a 200 response. Every
 * action builds a fresh module instance for its call, so the controller keeps no state between
 * requests and needs no particular call order. All actions share the same error path: the
 * exception goes to ExceptionManager.RetornaMensagemDeErro, and that result's status code and
 * value become the response.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Updates;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using StatusCodes = Microsoft.AspNetCore.Http.StatusCodes;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque
{
    /// <summary>
    /// [ApiController] makes the complex parameters of the POST and PUT actions bind from the
    /// request body. It also returns 400 automatically when the model state is invalid, before the
    /// action body runs.
    /// </summary>
    [ApiController]
    [Route("Pecas/GerenciamentoDeEstoque/ApuraQtdESaldosEstoque")]
    public class ApuraQtdESaldosEstoqueController : ControllerBase
    {
        [HttpPost("RecalculaCustoMedioExit")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> RecalculaCustoMedioExit(RecalculaPisCofinsRequest request)
        {
            try
            {
                // The result of RecalculaPisCofins is not read. Reaching the next line means the
                // call did not throw, and that is the only condition for answering true.
                new ApuraQtdESaldosEstoqueModulo().RecalculaPisCofins(request);

                return Ok(true);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped error carries no status code, the ?? falls back to 500. Every
                // action below repeats this fallback, so a change to the error contract must be
                // made in each catch block.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost("SelRegistroOrigem")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrigem(SelRegistroFinOrigemRequest pFiltro)
        {
            try
            {
                // The filter is forwarded unchanged together with the fixed flag true, so a caller
                // cannot choose that second argument through this endpoint.
                return Ok(new FinOrigemModulo().SelRegistroOrigemGenerico(pFiltro, true));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost("SelRegistroTipoTransacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro filtro)
        {
            try
            {
                // The filter is forwarded with the fixed arguments 16 and true. Callers cannot set
                // either value through the request.
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 16, true));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }


        [HttpPost("SelRegistroSessoesUsuarios")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSessoesUsuarios(SelRegistroSessoesUsuariosRequest pFiltro)
        {
            try
            {
                return Ok(new GerSessaoUsuarioModulo().SelRegistroSessoesUsuarios(pFiltro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// This action uses PUT rather than DELETE, so the sessions to remove arrive in the request
        /// body as a DeletaSessoesUsuariosRequest.
        /// </summary>
        [HttpPut("DeletaSessoesUsuarios")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletaSessoesUsuarios(DeletaSessoesUsuariosRequest request)
        {
            try
            {
                new GerSessaoUsuarioModulo().DeletaSessoesUsuarios(request);

                // string.Format yields the fixed text "Sessões excluído(s) com sucesso!". The
                // message does not report how many sessions the module removed.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Sessões"));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// empresa and revenda are taken from the URL path. For example, GET
        /// .../ObterApuraQtdESaldosEstoque/1/2 calls the module with empresa 1 and revenda 2.
        /// </summary>
        [HttpGet("ObterApuraQtdESaldosEstoque/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ObterApuraQtdESaldosEstoqueModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterApuraQtdESaldosEstoqueModel> ObterApuraQtdESaldosEstoque(int empresa, int revenda)
        {
            try
            {
                return Ok(new ApuraQtdESaldosEstoqueModulo().ObterApuraQtdESaldosEstoque(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost("ExecutarApuraQtdESaldosEstoque")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ExecutarApuraQtdESaldosEstoqueResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ExecutarApuraQtdESaldosEstoqueResult> ExecutarApuraQtdESaldosEstoque(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            try
            {
                // Whatever ExecutarApuraQtdESaldosEstoqueResult the module returns is serialized
                // as the 200 body without further checks.
                return Ok(new ApuraQtdESaldosEstoqueModulo().ExecutarApuraQtdESaldosEstoque(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost("GeraEstoqueDiarioAnalitico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GeraEstoqueDiarioAnaliticoResult>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GeraEstoqueDiarioAnaliticoResult>> GeraEstoqueDiarioAnalitico(GeraEstoqueDiarioAnaliticoRequest request)
        {
            try
            {
                // The constant true is passed as the second argument. The list the module builds
                // is returned as is, so an empty list still produces 200.
                return Ok(new ApuraQtdESaldosEstoqueModulo().GeraEstoqueDiarioAnalitico(request, true));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
