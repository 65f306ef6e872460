/*
 * Exposes one GET endpoint that looks up ConsultaContratoPMS data for the empresa, revenda and
 * chassi in the URL by handing them to ScaContratoPMSModulo. Any exception thrown there is turned
 * into an HTTP status and body chosen by ExceptionManager.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaContratoPMS")]
    [ApiController]
    
    public class ScaContratoPMSController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaContratoPMS";

        [HttpGet]
        [Route("ConsultaContratoPMS/{empresa}/{revenda}/{chassi}")]
        [ProducesResponseType(200, Type = typeof(DTO.Results.Fabrica.Scania.ConsultaContratoPMSResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Results.Fabrica.Scania.ConsultaContratoPMSResult> ConsultaContratoPMS(int empresa, int revenda, string chassi)
        {
            // A new ScaContratoPMSModulo is built on every call, so nothing carries over between
            // requests. Under [ApiController], a non-numeric empresa or revenda segment fails
            // model binding and gets a 400 before this body runs.
            try
            {
                return Ok(new MelveLin.Application.Fabrica.Scania.Services.ScaContratoPMSModulo().ConsultaContratoPMS(empresa, revenda, chassi));

            }
            catch (Exception ex)
            {
                // The mapped StatusCode is used when it is set, and 500 otherwise. Value becomes
                // the response body.
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

    }
}
