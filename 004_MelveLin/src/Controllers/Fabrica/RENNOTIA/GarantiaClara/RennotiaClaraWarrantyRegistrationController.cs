/*
 * Serves one POST action that looks up a warranty registration. The action builds a
 * RegistroGarantiaClaraModulo from the request's Empresa and Revenda, hands it the whole model and
 * returns the result as 200. Any exception is turned by ExceptionManager.RetornaMensagemDeErro
 * into a status and body, with 500 used when no status comes back.
 */
#nullable disable
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara;
using Microsoft.AspNetCore.Mvc;
using System;


namespace MelveLin.Controllers.Fabrica.RENNOTIA.GarantiaClara;

[ApiController]
[Route("Fabrica/RENNOTIA/WarrantyRegistration")]
public class RennotiaClaraWarrantyRegistrationController : MelveLinControllerBase<RennotiaClaraWarrantyRegistrationController>
{
    [HttpPost("ConsultaRegistroGarantiaClara")]
    [ProducesResponseType(200, Type = typeof(RegistroGarantiaClaraResponse))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<RegistroGarantiaClaraResponse> ConsultaRegistroGarantiaClara(
        RennotiaClaraConsultaRegistroVeiculoModel model)
    {
        try
        {
            // A new module is built on every call, bound to that request's company and dealer
            // pair.
            var RegistroGarantiaClaraModulo = new RegistroGarantiaClaraModulo(model.Empresa, model.Revenda);
            return Ok(RegistroGarantiaClaraModulo.ConsultaRegistroGarantiaClara(model));
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }
}
