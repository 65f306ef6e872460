/*
 * Handles POST Fabrica/Scania/ScaImportaArquivoEnvdcp/ImportaArquivo. It creates a
 * ScaArquivoEnvdcpService, lets it process the request and returns the file name it reports.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.ExceptionManager;
using Microsoft.Extensions.Configuration;
using MelveLin.Infra;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEnvdcp")]
    [ApiController]
    public class ScaArquivoEnvdcpController : MelveLinControllerBase<ScaArquivoEnvdcpController>
    {
        /// <summary>
        /// The route, the POST verb and the declared 412 response come from
        /// HttpPostBeltaroAttribute. The method has no try/catch, so service exceptions propagate
        /// out of the action.
        /// </summary>
        [HttpPostBeltaroAttribute("ImportaArquivo", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> ImportaArquivoEnvdcp(ScaArquivoEnvdcpRequest filtro)
        {
            // A new service object is built on each call, so no service instance is shared between
            // requests.
            ScaArquivoEnvdcpService servico = new ScaArquivoEnvdcpService();
            servico.ProcessaArquivoEnvdcp(filtro, out string nomeArquivo);

            return Ok(nomeArquivo);

        }
    }
}
