/*
 * Serves one POST endpoint for the BI workshop flow report. It takes its own
 * ScaRelBiFluxoOficinaRequest body, hands it to ScaRelBiFluxoOficinaService, and returns the
 * result in a 200 response. Exceptions pass through RetornaMensagemDeErro.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaBusinessIntelligence")]
    [ApiController]
    public class ScaRelBiFluxoOficinaController : ControllerBase
    {

        private readonly ScaRelBiFluxoOficinaService service = new ScaRelBiFluxoOficinaService();
        private const string rota = "Fabrica/Scania/ScaBusinessIntelligence";
        /// <summary>
        /// Gera o relatorio Bi de Fluxo Oficina
        /// </summary>
        /// <param name="filtro"></param>
        [AcceptVerbs("POST")]
        [Route("GeraRelBiFluxoOficina")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraRelBiFluxoOficina(ScaRelBiFluxoOficinaRequest filtro)
        {
            // The try covers only the service call. A body that fails model binding is answered by
            // the automatic [ApiController] 400 before this method runs, so it never reaches the
            // catch.
            try
            {
                return Ok(service.GeraRelBiFluxoOficina(filtro));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
