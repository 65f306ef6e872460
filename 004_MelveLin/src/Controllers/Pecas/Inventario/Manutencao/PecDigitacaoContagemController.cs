/*
 * Exposes inventory count-entry operations over HTTP. Each action hands its route values or JSON
 * body to a module call and returns the result as 200. Configuration and item-location lookups
 * call static methods on PecDigitacaoContagemModulo. Item listing and count updates use the module
 * instance held in a field, and location changes go to a new PecItemRevendaModulo. Every action
 * catches any exception and returns the status and value of the ObjectResult that
 * ExceptionManager.RetornaMensagemDeErro builds from it.
 */
namespace MelveLin.Controllers.Pecas.Inventario.Manutencao
{
    #region [ DiretivasPadrão ]
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.ExceptionManager;
    using MelveLin.Pecas.Modulos;
    using Microsoft.AspNetCore.Mvc;
    using System;
    using System.Collections.Generic;
    #endregion

    [ApiController]
    [Route(rota)]
    public class PecDigitacaoContagemController : ControllerBase
    {
        /// <summary>
        /// The route is an attribute argument, so it must be a compile-time constant. Each action's
        /// route is appended to it, giving for example
        /// Pecas/Inventario/Manutencao/DigitacaoContagem/ObterConfiguracoes/1/2/3.
        /// </summary>
        private const string rota = "Pecas/Inventario/Manutencao/DigitacaoContagem";

        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets its own
        /// module. Only the instance calls below use it.
        /// </summary>
        private readonly PecDigitacaoContagemModulo modulo = new PecDigitacaoContagemModulo();

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(PecDigitacaoContagemConfiguracoesResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterConfiguracoes/{empresa}/{revenda}/{usuario}")]
        public ActionResult<PecDigitacaoContagemConfiguracoesResult> ObterConfiguracoes(int empresa, int revenda, int usuario)
        {
            try
            {
                // This is a static call, so the module field is not touched.
                return Ok(PecDigitacaoContagemModulo.ObterConfiguracoes(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode on the translated result falls back to 500, the only error
                // type declared for this action.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<PecItemInventarioDigitacaoContagemResult>))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterItensContagem")]
        public ActionResult<List<PecItemInventarioDigitacaoContagemResult>> ObterItensContagem(PecDigitacaoContagemParametrosModel parametros)
        {
            try
            {
                // With [ApiController], parametros is read from the body, and an invalid model
                // state is answered with 400 before this line runs.
                return Ok(modulo.ObterItensContagem(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // The try only returns 200. So the 208 confirmation dialog and the 412 message
                // declared above can reach the client only through the status the exception
                // translation sets here.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(PecItemInventarioDigitacaoContagemResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AtualizarContagem")]
        public ActionResult<PecItemInventarioDigitacaoContagemResult> AtualizarContagem(PecDigitacaoContagemAtualizaModel parametros)
        {
            try
            {
                return Ok(modulo.AtualizarContagem(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(PecDigitacaoContagemItemLocacaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterItemLocacao/{empresa}/{revenda}/{usuario}/{itemEstoque}")]
        public ActionResult<PecDigitacaoContagemItemLocacaoModel> ObterItemLocacao(int empresa, int revenda, int usuario, int itemEstoque)
        {
            try
            {
                // This is a static call, like ObterConfiguracoes.
                return Ok(PecDigitacaoContagemModulo.ObterItemLocacao(empresa, revenda, usuario, itemEstoque));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AlterarLocalizacaoItem/{empresa}/{revenda}/{usuario}/{itemEstoque}")]
        public ActionResult<string> AlterarLocalizacaoItem(int empresa, int revenda, int usuario, int itemEstoque, PecItemRevendaLocalizacoesModel localizacoes)
        {
            try
            {
                // Route values select the item and localizacoes comes from the request body.
                // Nothing returned by the call is used.
                new PecItemRevendaModulo().AlterarLocalizacaoItemDigitacaoContagem(empresa, revenda, usuario, itemEstoque, localizacoes);

                // Ok() with no argument sends 200 with an empty body, although string is the
                // declared type.
                return Ok();
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
