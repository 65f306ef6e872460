/*
 * Accepts EDI data for ScaDadosGarantia records through two POST actions, one that saves and one
 * that validates. Both take the same request model and return the same result type from an awaited
 * ScaDadosGarantiaEdiService call.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Attributes;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// This controller has no try/catch; error handling is left to MelveLinControllerBase and the
    /// HttpPostBeltaro attribute.
    /// </summary>
    [Route("Fabrica/Scania/ScaDadosGarantiaEdi")]
    [ApiController]
    public class ScaDadosGarantiaEdiController : MelveLinControllerBase<ScaDadosGarantiaEdiController>
    {
        private readonly ScaDadosGarantiaEdiService service = new();
        [HttpPostBeltaro("SalvarDadosEdi", 412, 400)]
        public async Task<ActionResult<RetornoDadosEdiValidacaoRrResult>> SalvarDadosEdi(ScaDadosGarantiaEdiRequest registro)
        {
            // The request thread is released while the service call is awaited. Any exception
            // leaves the action unhandled.
            var retorno = await service.SalvarDadosEdi(registro);
            return Ok(retorno);
        }
        [HttpPostBeltaro("ValidarDadosEdi", 412, 400)]
        public async Task<ActionResult<RetornoDadosEdiValidacaoRrResult>> ValidarDadosEdi(ScaDadosGarantiaEdiRequest registro)
        {
            // Uses the same request type as SalvarDadosEdi, so one payload can be sent to either
            // action.
            var retorno = await service.ValidarDadosEdi(registro);
            return Ok(retorno);
        }

    }
}
