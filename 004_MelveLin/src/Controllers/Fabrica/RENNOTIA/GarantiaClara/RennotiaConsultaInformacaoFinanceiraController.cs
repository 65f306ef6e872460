/*
 * Serves one POST action that returns a financial summary. The filter supplies Empresa and Revenda
 * to build a RennotiaConsultaInformacaoFinanceiraModulo, and the whole filter then goes to
 * ObterResumoFinanceiro, whose result is returned as 200.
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
[Route("Fabrica/RENNOTIA/RennotiaClaraResumoFinaceiro")]
public class RennotiaConsultaInformacaoFinanceiraController : MelveLinControllerBase<RennotiaConsultaInformacaoFinanceiraController>
{
    [HttpPost("ObterResumoFinanceiro")]
    [ProducesResponseType(200, Type = typeof(RennotiaClaraResumoFinanceiroResponse))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<RennotiaClaraResumoFinanceiroResponse> ObterResumoFinanceiro(
        RennotiaClaraResumofinanceiroFiltroModel filtro)
    {
        try
        {
            var modulo = new RennotiaConsultaInformacaoFinanceiraModulo(filtro.Empresa, filtro.Revenda);
            return Ok(modulo.ObterResumoFinanceiro(filtro));
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            // Errors keep the status chosen by ExceptionManager when it sets one, and a null
            // StatusCode falls back to 500, so the 400 declared above only appears if the manager
            // reports it.
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }
}
