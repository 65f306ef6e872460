/*
 * Lets clients read, create, change and delete integrated item records through one
 * PecItensIntegradosModulo instance. Each action calls exactly one module method inside the same
 * try/catch. Exceptions thrown by the module are turned into a status code and body built by
 * ExceptionManager, with 500 as the default. On success the write actions return an empty 200, so
 * callers learn only that the call succeeded, not any created or changed data.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/PecItensIntegrados")]
    [ApiController]
    public class PecItensIntegradosController : ControllerBase
    {
        private const string rota = "Pecas/PecItensIntegrados";
        private readonly PecItensIntegradosModulo modulo = new PecItensIntegradosModulo();

        /// <summary>
        /// All three ids are route segments, so each must be present in the path for this action to
        /// match.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaItensIntegradosIntegracoes/{empresa}/{revenda}/{itemEstoque}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<PecItensIntegradosIntegracoesModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<PecItensIntegradosIntegracoesModel>> ObterListaItensIntegradosIntegracoes(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                return Ok(modulo.ObterListaItensIntegradosIntegracoes(empresa, revenda, itemEstoque));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the error result carries no status code, 500 is used. The body is whatever
                // value ExceptionManager built for that exception.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
        /// <summary>
        /// Declared as returning string, but a successful create answers with an empty 200 from
        /// Ok().
        /// </summary>
        [AcceptVerbs("POST")]

        [Route("CriarItensIntegrados")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> CriarItensIntegrados(PecItensIntegradosModel parametros)
        {
            try
            {
                modulo.CriarItensIntegrados(parametros);
                return Ok();
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
        /// <summary>
        /// Works the same way as creation: the whole model goes to the module, and success yields
        /// an empty 200.
        /// </summary>
        [AcceptVerbs("POST")]

        [Route("AlterarItensIntegrados")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlterarItensIntegrados(PecItensIntegradosModel parametros)
        {
            try
            {
                modulo.AlterarItensIntegrados(parametros);
                return Ok();
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
        /// <summary>
        /// Deletion uses POST, with the record data in the request body and the stock item id in
        /// the route. Both values are passed to the module together.
        /// </summary>
        [AcceptVerbs("POST")]

        [Route("ExcluirItensIntegrados/{itemEstoque}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluirItensIntegrados(PecItensIntegradosBaseModel parametros, int itemEstoque)
        {
            try
            {
                modulo.ExcluirItensIntegrados(parametros, itemEstoque);
                return Ok();
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
