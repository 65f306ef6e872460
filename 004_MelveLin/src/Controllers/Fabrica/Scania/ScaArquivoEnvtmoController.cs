/*
 * Exposes two POST endpoints that take the same ScaArquivoEnvtmoRequest body. ImportaArquivo calls
 * ProcessaArquivoEnvtmo, and AgendaProcessoArquivoReflex calls the service method of that name.
 * Each endpoint creates its own ScaArquivoEnvtmoService, so the two calls share no service state,
 * and each returns the string the service writes to its out parameter with status 200. Both map
 * exceptions through ExceptionManager.RetornaMensagemDeErro, using 500 when no status code is
 * given.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEnvtmo")]
    [ApiController]
    public class ScaArquivoEnvtmoController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvtmo";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEnvtmo/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvtmo([FromBody] ScaArquivoEnvtmoRequest filtro)
        {
            try
            {
                // This instance lives only for this call.
                var service = new ScaArquivoEnvtmoService();
                service.ProcessaArquivoEnvtmo(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {

                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEnvtmo/AgendaProcessoArquivoReflex. It
        /// binds the same request type as ImportaArquivo, so callers send the same body shape to
        /// both.
        /// </summary>
        [HttpPost]
        [Route("AgendaProcessoArquivoReflex")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AgendaProcessoArquivoReflex([FromBody] ScaArquivoEnvtmoRequest filtro)
        {
            try
            {
                // This is a separate service instance from the one ImportaArquivo uses.
                var service = new ScaArquivoEnvtmoService();
                service.AgendaProcessoArquivoReflex(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {

                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Same fallback as above: a null StatusCode becomes 500.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
