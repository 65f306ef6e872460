/*
 * Serves one POST endpoint for the BI checklist report. It passes the ScaRelBiRequest body
 * unchanged to ScaRelBiCheckListService.GeraRelBiCheckList and wraps the result in a 200 response.
 * The method name GeraRelCheckList differs from its route segment GeraRelBiCheckList, and HTTP
 * callers address the route.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Application.Fabrica.Ixrano.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaBusinessIntelligence")]
    [ApiController]
    public class ScaRelBiCheckListController : ControllerBase
    {
        private readonly ScaRelBiCheckListService service = new ScaRelBiCheckListService();
        private const string rota = "Fabrica/Scania/ScaBusinessIntelligence";

        /// <summary>
        /// Gera o relatorio Bi de CheckList
        /// </summary>
        /// <param name="filtro"></param>
        [AcceptVerbs("POST")]
        [Route("GeraRelBiCheckList")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraRelCheckList(ScaRelBiRequest filtro)
        {
            try
            {
                return Ok(service.GeraRelBiCheckList(filtro));
            }
            catch (Exception ex)
            {
                // Any exception is sent to RetornaMensagemDeErro. A null StatusCode in its result
                // becomes 500; otherwise that code is sent with Value as the body.
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
