/*
 * Exposes list, create, update and delete endpoints for PecItemEstoqueCatAdicionaisModel records.
 * Each action is a single call to a PecItemEstoqueCatAdicionaisModulo method whose return value is
 * sent with 200. Exceptions go through ExceptionManager.RetornaMensagemDeErro, and its status code
 * is used, or 500 when it has none. Listing filters by company and item taken from the query
 * string, and the other actions take the model from the body.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/PecItemEstoqueCatAdicionais")]
    [ApiController]
    public class PecItemEstoqueCatAdicionaisController : ControllerBase
    {
        /// <summary>
        /// This instance is created with the controller and reused by every action in it.
        /// </summary>
        private readonly PecItemEstoqueCatAdicionaisModulo modulo = new ();
        private const string rota = "Pecas/PecItemEstoqueCatAdicionais";

        /// <summary>
        /// Query binding ignores case, so empresa and itemEstoque also match Empresa and
        /// ItemEstoque in the query string. A missing key binds to 0.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueCatAdicionaisModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemEstoqueCatAdicionaisModel>> ListaRegistrosPecItemEstoqueAdditionalCat(int empresa, int itemEstoque)
        {
            try
            {
                return Ok(modulo.ObterListaPecItemEstoqueCatAdionais(empresa, itemEstoque));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status code from the error manager becomes 500; any other code is
                // returned unchanged, with its value as the body.
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// The model comes from the JSON body by [ApiController] inference, and the module's string
        /// result is the 200 body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecItemEstoqueAdditionalCat(PecItemEstoqueCatAdicionaisModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroPecItemEstoqueCatAdionais(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecItemEstoqueAdditionalCat(PecItemEstoqueCatAdicionaisModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroPecItemEstoqueCatAdionais(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// As with the attributes controller, removal goes through POST with the full model in the
        /// body instead of a DELETE route.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ExcluiRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistro(PecItemEstoqueCatAdicionaisModel Registro)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroPecItemEstoqueCatAdionais(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }
    }
}
