/*
 * Exposes one POST endpoint that forwards an EnviarPropostaRennotiaRequest to a
 * RennotiaIntegracaoEnvioPropostaService held in a field and returns its string result with 200.
 * Unlike the revision-coupon controller, the action has no try/catch, so any exception propagates
 * out of the action.
 */
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [Route("Fabrica/RENNOTIA/EnvioProposta")]
    [ApiController]
    public class RennotiaEnvioPropostaController : MelveLinControllerBase<RennotiaEnvioPropostaController>
    {
        #region Propriedades e Construtores

        private readonly RennotiaIntegracaoEnvioPropostaService envioPropostaService = new RennotiaIntegracaoEnvioPropostaService();

        #endregion Propriedades e Construtores

        [HttpPostBeltaro("EnviarProposta", 412)]
        public ActionResult<string> EnviarProposta(EnviarPropostaRennotiaRequest request)
        {
            return Ok(envioPropostaService.EnviarProposta(request));
        }
    }
}
