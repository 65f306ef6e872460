/*
 * Serves one POST endpoint that builds the BI Age services report. The ScaRelBiRequest filter from
 * the JSON body goes unchanged to ScaRelBiAgeServicosService, and its result is returned in a 200
 * response. Exceptions pass through RetornaMensagemDeErro to pick the status code.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Several report controllers share this prefix, and only the action route tells their URLs
    /// apart. A new action name must not repeat one already used under the prefix, for example
    /// GeraRelBiAgeServicos.
    /// </summary>
    [Route("Fabrica/Scania/ScaBusinessIntelligence")]
    [ApiController]
    public class ScaRelBiAgeServicosController : ControllerBase
    {
        private readonly ScaRelBiAgeServicosService service = new ScaRelBiAgeServicosService();
        private const string rota = "Fabrica/Scania/ScaBusinessIntelligence";

        /// <summary>
        /// Gera o relatorio Bi de Age
        /// </summary>
        /// <param name="filtro"></param>
        [AcceptVerbs("POST")]
        [Route("GeraRelBiAgeServicos")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraRelBiAgeServicos(ScaRelBiRequest filtro)
        {
            try
            {
                return Ok(service.GeraRelBiAgeServicos(filtro));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
