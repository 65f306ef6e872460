/*
 * Exposes one POST endpoint that passes the request body to ProcessaArquivoEspped on a
 * ScaArquivoEsppedService held in a field. That method fills an out string, which is returned with
 * status 200. Exceptions are mapped by ExceptionManager.RetornaMensagemDeErro into a status code
 * and body.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEspped")]
    [ApiController]
    public class ScaArquivoEsppedController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEspped";
        /// <summary>
        /// ASP.NET Core creates a controller for each request, so this initializer gives every
        /// request its own service instance.
        /// </summary>
        private readonly ScaArquivoEsppedService modulo = new ScaArquivoEsppedService();

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEspped/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEspped([FromBody] ScaArquivoEsppedRequest filtro)
        {
            try
            {
                modulo.ProcessaArquivoEspped(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode becomes 500.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
