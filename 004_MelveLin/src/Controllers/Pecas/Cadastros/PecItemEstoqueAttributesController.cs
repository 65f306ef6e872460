/*
 * Provides list, create, update and delete endpoints for PecItemEstoqueAttributesModel records.
 * Each action forwards to one PecItemEstoqueAttributesModulo method and returns that method's
 * result with 200. On failure, ExceptionManager.RetornaMensagemDeErro supplies both the status
 * code and the body, and 500 is used when it carries no status code. The list action reads its two
 * keys from the query string, while the other three take a whole model from the request body.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/PecItemEstoqueAttributes")]
    [ApiController]
    public class PecItemEstoqueAttributesController : ControllerBase
    {
        /// <summary>
        /// A single module instance per controller instance, used by all four actions.
        /// </summary>
        private readonly PecItemEstoqueAttributesModulo modulo = new ();
        private const string rota = "Pecas/PecItemEstoqueAttributes";

        /// <summary>
        /// Empresa and ItemEstoque are not in the route template, so [ApiController] binds them
        /// from the query string, for example Lista?Empresa=1&amp;ItemEstoque=20. A missing value
        /// binds to 0 rather than failing.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueAttributesModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemEstoqueAttributesModel>> ListaRegistrosPecItemEstoqueAttributes(int Empresa, int ItemEstoque)
        {
            try
            {
                return Ok(modulo.ObterListaPecItemEstoqueAttributes(Empresa, ItemEstoque));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error result has a status code, it is passed through unchanged; only a
                // null status falls back to 500.
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// The record is bound from the JSON body, and the string the module returns becomes the
        /// 200 body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecItemEstoqueAttributes(PecItemEstoqueAttributesModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroPecItemEstoqueAttributes(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Uses PUT with the same body shape as CriaRegistro; which fields identify the record to
        /// change is decided by the module.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecItemEstoqueAttributes(PecItemEstoqueAttributesModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroPecItemEstoqueAttributes(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Deletion is done through POST with the full record in the body, not through DELETE, so
        /// clients must send the model to this route.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ExcluiRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistro(PecItemEstoqueAttributesModel Registro)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroPecItemEstoqueAttributes(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }
    }
}
