/*
 * Offers read access to PecIntegracoesCanonical records through a PecIntegracoesCanonicalModulo
 * held by the controller instance. One GET returns the full list, and one POST looks up a single
 * record from an identifier in the request body. Both actions hand any exception to
 * ExceptionManager.RetornaMensagemDeErro, which supplies the status code (500 when it gives none)
 * and the error body.
 */
using System;
using System.Collections.Generic;
using MelveLin.Ecommerce.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Ecommerce
{
    [Route("Ecommerce/PecIntegracoesCanonical")]
    [ApiController]
    public class PecIntegracoesCanonicalController : ControllerBase
    {
        const string rota = "Ecommerce/PecIntegracoesCanonical";
        private readonly PecIntegracoesCanonicalModulo modulo = new PecIntegracoesCanonicalModulo();

        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<PecIntegracoesCanonicalModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecIntegracoesCanonicalModel>> ListaRegistrosPecIntegracoesCanonical()
        {
            try
            {
                // No filter comes from the request; the module gets null as its only argument, so
                // the list returned is whatever the module yields for that value.
                return Ok(modulo.ObterListaPecIntegracoesCanonical(null));
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }

        }

        /// <summary>
        /// POST rather than GET because the identifier is a complex model, which [ApiController]
        /// binds from the JSON request body.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(PecIntegracoesCanonicalModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecIntegracoesCanonicalModel> ObtemRegistroPecIntegracoesCanonical(PecIntegracoesCanonicalBaseModel Identificador)
        {
            try
            {
                // The identifier is passed unchanged with a null second argument; an unknown
                // identifier is handled inside the module, and any exception it throws is mapped
                // by the catch below.
                return Ok(modulo.ObterRegistroPecIntegracoesCanonical(Identificador, null));
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }

        }
    }
}
