/*
 * Exposes create, read, update and delete endpoints for parameter records, plus two checks on the
 * integration that take empresa and revenda, all under Tordavo/FraParametro. Each action delegates
 * to the one FraParametroModulo instance held by the controller and returns the module's result
 * with status 200. Exceptions from the module go through ExceptionManager.RetornaMensagemDeErro,
 * whose status code becomes the response status, or 500 when it has none, and whose value becomes
 * the body.
 */
using MelveLin.DTO.Models.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Tordavo.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Tordavo
{
    [Route("Tordavo/FraParametro")]
    [ApiController]
    public class FraParametroController : ControllerBase
    {
        private const string rota = "Tordavo/FraParametro";

        /// <summary>
        /// Created together with the controller, so each request works with a fresh module instance
        /// instead of one obtained from dependency injection.
        /// </summary>
        private readonly FraParametroModulo modulo = new FraParametroModulo();

        /// <summary>
        /// Takes no parameters, so the framework can activate the controller without any services
        /// registered for it.
        /// </summary>
        public FraParametroController()
        {
        }

        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<FraParametroModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FraParametroModel>> ListaRegistrosFraParametro()
        {
            try
            {
                return Ok(modulo.ObterListaFraParametro());
            }
            catch (Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// The record key arrives as a FraParametroBaseModel in the JSON body, so callers send a
        /// POST with a body rather than a GET with query values.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(FraParametroModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FraParametroModel> ObtemRegistroFraParametro(FraParametroBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroFraParametro(Identificador));
            }
            catch (Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// Creation returns the module's string result as the 200 body; any rejection the module
        /// signals by throwing reaches the client through the catch below, with the helper's
        /// status, for example the 412 declared here.
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFraParametro(FraParametroModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroFraParametro(Registro));
            }
            catch (Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// The body wraps two parts, and they are passed to the module with the new data first and
        /// the identifier second, so the replacement values and the key of the record to change
        /// arrive as separate arguments.
        /// </summary>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFraParametro(FraParametroEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroFraParametro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// Under [ApiController] the complex identifier is bound from the request body even on
        /// DELETE, so clients must send a JSON body with this request.
        /// </summary>
        [HttpDelete("ExcluiRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFraParametro(FraParametroBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroFraParametro(Identificador));
            }
            catch (Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// empresa and revenda come from the path, so UtilizaIntegracaoTordavo/1/2 calls the module
        /// with 1 and 2; a non-numeric segment fails int binding, and [ApiController] answers 400
        /// before the action runs.
        /// </summary>
        [HttpGet("UtilizaIntegracaoTordavo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> UtilizaIntegracaoTordavo(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.UtilizaIntegracaoTordavo(empresa, revenda));
            }
            catch (Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the error helper sets no status code the client gets 500, so this bool
                // endpoint answers with an error body rather than false when the module throws.
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// Kept separate from UtilizaIntegracaoTordavo: one answers whether the branch uses the
        /// integration, this one whether it is currently active, and callers may need both.
        /// </summary>
        [HttpGet("IsActiveIntegracaoTordavo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> IsActiveIntegracaoTordavo(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.IsActiveIntegracaoTordavo(empresa, revenda));
            }
            catch (Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }
    }
}
