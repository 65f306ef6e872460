/*
 * Exposes the item pricing endpoints: a PDF report, a filtered listing, a batch update, a resale
 * list and an incoming-note lookup. Each action passes its bound input to a module or report
 * object and returns the result with 200. Failures go through
 * ExceptionManager.RetornaMensagemDeErro and fall back to 500 when it sets no status. The listing,
 * update and note lookup share the PecItemEstoquePrecificacaoModulo held by the controller. The
 * report action builds its own PecItemPrecificacaoRelatorio on each call, and the resale list
 * reuses the static method of the policy module.
 */
using MelveLin.DTO.Models.Geral;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Relatorios;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;


namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/Cadastro/PecItemEstoquePrecificacao")]
    [ApiController]
    public class PecItemEstoquePrecificacaoController : ControllerBase
    {
        private const string rota = "Pecas/Cadastro/PecItemEstoquePrecificacao";
        /// <summary>
        /// There is one module per controller instance, so with ASP.NET Core's default per-request
        /// controllers each request gets its own.
        /// </summary>
        private readonly PecItemEstoquePrecificacaoModulo modulo = new PecItemEstoquePrecificacaoModulo();      
        
        [AcceptVerbs("POST")]
        [Route("RelatorioResultado")]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult GerarRelatorioItemSimplificado([FromForm] RelatorioModelPrecificacao Relatorio)
        {
            try
            {
                // The report object is created for this call only and returns the whole report as
                // a byte array, built from the posted form fields and held in memory before it is
                // sent.
                byte[] bytes = new PecItemPrecificacaoRelatorio().GerarRelatorioItemPrecificacao(Relatorio);

                // The bytes are sent with application/pdf and no download name, so File adds no
                // attachment file name to the response.
                return File(bytes, "application/pdf");
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ListaRegistros")]
        [ProducesResponseType(typeof(List<MelveLin.DTO.Results.Pecas.PecItemPoliticaResult>), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<List<PecItemPrecificacaoResult>> ListaRegistrosPecItemEstoquePrecificacao([FromForm] PecItemPrecificacaoRequest request)
        {

            try
            {

                // Seven filters are passed by position, with no category filter, unlike the policy
                // listing. Their order must match the module method's parameters.
                return Ok(modulo.ObterListaPecItemEstoquePrecificacao(request.Empresa, request.Revenda, request.Marca, request.Grupo, request.ItemEstoquePublico, request.Descricao, request.NotaEntrada));

            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AlteraRegistrosLote")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<string> AlteraRegistroPecItemEstoquePrecificacao([FromForm] PecItemEstoquePrecificacaoAtualizaRequest registro)
        {
            try
            {

                // The pricing module's AlteraRegistroPecItemEstoquePoliticaLote receives the whole
                // batch request, and its string result becomes the 200 body.
                return Ok(modulo.AlteraRegistroPecItemEstoquePoliticaLote(registro));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }


        [HttpGet("ObterListaRevendas/{empresa}")]
        [ProducesResponseType(typeof(List<ObterRevendaOrigemRS>), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<List<ObterRevendaOrigemRS>> ObterListaRevendasOrigem(int empresa)
        {
            try
            {
                // This returns the same resale list as the policy controller's route of the same
                // name, but failures here use the status from RetornaMensagemDeErro instead of a
                // fixed 400.
                return Ok(PecItemEstoquePoliticaModulo.ObterListaRevendas(empresa));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNotaEntrada")]
        [ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroNotaEntrada(NotaEntradaPecaSelRegistro request)
        {
            try
            {
                // This uses the pricing module's SelRegistroNotaEntrada, which is separate from
                // the policy controller's route of the same name.
                return Ok(modulo.SelRegistroNotaEntrada(request));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

    }
}
