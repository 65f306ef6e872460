/*
 * Exposes one action that hands the request to
 * RennotiaIntegracaoEnvioPropostaService.ImprimirPropostaRennotia and returns its result as a file
 * response with the application/pdf content type.
 */
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// The PDF report endpoint is served at Fabrica/RENNOTIA/RelatorioProposta/Obter and is declared
    /// through HttpPostBeltaro with status 412.
    /// </summary>
    [Route("Fabrica/RENNOTIA/RelatorioProposta")]
    [ApiController]
    public class RelatorioPropostaRennotiaController : MelveLinControllerBase<RelatorioPropostaRennotiaController>
    {
        /// <summary>
        /// Created with the controller rather than injected, so each controller instance has its
        /// own service.
        /// </summary>
        private readonly RennotiaIntegracaoEnvioPropostaService service = new RennotiaIntegracaoEnvioPropostaService();

        [HttpPostBeltaro("Obter", new int[] { 412 })]
        public FileResult Obter(ImprimirPropostaRennotiaRequest request)
        {
            // There is no try/catch here, so a service exception leaves the action unhandled
            // instead of going through ExceptionManager.
            return File(service.ImprimirPropostaRennotia(request), "application/pdf");

        }
    }
}
