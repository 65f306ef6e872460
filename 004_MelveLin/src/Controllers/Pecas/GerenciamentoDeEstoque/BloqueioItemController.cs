/*
 * Serves the Pecas/Planejamento routes that look up item groups, categories and discount groups,
 * and that search for items and block or unblock them. The three lookup actions each create their
 * own module for the call. The two blocking actions share the _pecItemRevendaModulo field. Each
 * action returns 200 with the module's result. Any exception is turned by
 * ExceptionManager.RetornaMensagemDeErro into a status code, defaulting to 500, and a body.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using StatusCodes = Microsoft.AspNetCore.Http.StatusCodes;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque
{
    /// <summary>
    /// Routes combine this prefix with each action's [Route]. For example, SelPecGrupos answers
    /// POST Pecas/Planejamento/SelPecGrupos.
    /// </summary>
    [Route("Pecas/Planejamento")]
    [ApiController]
    public class BloqueioItemController : ControllerBase
    {
        /// <summary>
        /// This module is created when the controller is constructed. ASP.NET Core builds a new
        /// controller for each request by default, so this instance serves only that request's
        /// call.
        /// </summary>
        private readonly PecItemRevendaModulo _pecItemRevendaModulo = new PecItemRevendaModulo();

        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelPecGrupos")]
        public ActionResult<SelRegistro> SelPecGrupos(SelPecGruposModel selGrupos)
        {
            try
            {
                return Ok(new PecGrupoModulo().SelPecGrupos(selGrupos));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The fallback uses the literal 500 here, which equals
                // StatusCodes.Status500InternalServerError used in the later actions.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelPecCategoria")]
        public ActionResult<SelRegistro> SelPecCategoria(SelPecCategoriaModel selCategoria)
        {
            try
            {
                // The fixed arguments true and 0 are passed alongside the caller's filter, so they
                // cannot be set by the request.
                return Ok(new PecCategoriaModulo().SelPecCategoria(selCategoria, true, 0));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelPecGrupoDesconto")]
        public ActionResult<SelRegistro> SelPecGrupoDesconto(SelPecCategoriaModel selGrupoDesconto)
        {
            try
            {
                // The discount group lookup takes the same SelPecCategoriaModel as the category
                // lookup. It passes the same fixed arguments, true and 0.
                return Ok(new PecGrupoDescontoModulo().SelPecGrupoDesconto(selGrupoDesconto, true, 0));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaItensBloqueioDeCompras")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(PecBuscaItensBloqueioComprasResponse))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EmitirOrdensCompraResponse> BuscaItensBloqueioDeCompras(PecBuscaItensBloqueioComprasRequest request)
        {
            try
            {
                // The object from BuscaItensBloqueioManual is wrapped in Ok and serialized as the
                // 200 body.
                return Ok(_pecItemRevendaModulo.BuscaItensBloqueioManual(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BloquearOuDesbloquearItens")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> BloquearOuDesbloquearItens(PecBloqueioDesbloqueioItensRequest request)
        {
            try
            {
                // The string returned by BloquearDesbloquearItens becomes the 200 body unchanged.
                // Failures surface through the catch below, and 412 is documented as a possible
                // status alongside 500.
                return Ok(_pecItemRevendaModulo.BloquearDesbloquearItens(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
