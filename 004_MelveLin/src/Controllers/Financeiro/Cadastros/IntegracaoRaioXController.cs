/*
 * Serves four GET reports under the IntegracaoRaioX prefix, and each one hands route values
 * straight to one RaioXModulo instance and returns the result as 200. Date, grouping and day-count
 * values arrive as route strings and are passed on unparsed, so no format checking happens in this
 * controller. Failures follow the shared ExceptionManager mapping with a 500 fallback.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("[controller]")]
    [ApiController]
    public partial class IntegracaoRaioXController : ControllerBase
    {
        private readonly RaioXModulo _modulo = new RaioXModulo();
        /// <summary>
        /// Parameters bind by name, not by position: the method lists dataInicio first, although
        /// the route puts empresa and revenda first. Because the values are path segments, a value
        /// containing '/' splits into extra segments and the route no longer matches.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterMinhasVendasRaioX/{empresa}/{revenda}/{dataInicio}/{dataFim}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(MinhasVendasModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MinhasVendasModel> ObterMinhasVendasRaioX(
            string dataInicio,
            string dataFim,
            int empresa,
            int revenda
            )
        {
            try
            {
                return Ok(_modulo.ObterMinhasVendas(dataInicio, dataFim, empresa, revenda));
            }
            catch (Exception ex)
            {
                // A 412 reaches the client only if RetornaMensagemDeErro maps the exception to it.
                // The ProducesResponseType list above only documents that status for API metadata.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// Returns the non-generic ActionResult, so API tooling learns the
        /// IList&lt;RaioXRecebimentoAgrupadoModel&gt; body type only through the 200 attribute.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterRecebimentoAgrupado/{empresa}/{revenda}/{tipoAgrupamento}/{dataInicio}/{dataFim}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<RaioXRecebimentoAgrupadoModel>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterRecebimentoAgrupado(
            int empresa,
            int revenda,
            string tipoAgrupamento,
            string dataInicio,
            string dataFim
            )
        {
            try
            {
                // The module takes the dates before tipoAgrupamento and the ids last, an order
                // that differs from the route. The three string arguments are positional, so
                // swapping dataInicio and tipoAgrupamento would still compile and send the wrong
                // values.
                return Ok(_modulo.ObterRecebimentoAgrupado(dataInicio, dataFim, tipoAgrupamento, empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// diasBase is bound as a string, so any text in that segment reaches the module. The int
        /// segments empresa and revenda must parse, or [ApiController] answers 400.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterAgenda/{diasBase}/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AgendaModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterAgenda(
            string diasBase,
            int empresa,
            int revenda
            )
        {
            try
            {
                return Ok(_modulo.ObterAgenda(diasBase, empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterAgendaDetalhada/{dataInicio}/{dataFim}/{agrupamento}/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AgendaDetalheModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterAgendaDetalhada(
            string dataInicio,
            string dataFim,
            string agrupamento,
            int empresa,
            int revenda
            )
        {
            try
            {
                // The route's agrupamento value goes to ObterRecebimentoAgendaDetalhada, a method
                // whose name differs from this action's name.
                return Ok(_modulo.ObterRecebimentoAgendaDetalhada(dataInicio, dataFim, agrupamento, empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
