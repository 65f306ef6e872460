/*
 * Exposes the POST endpoints of the periodic-service inclusion flow under Oficina/Atendimento.
 * Each one passes its request to IncluiPeriodicoModulo and returns the module's result as a 200
 * response. The module is held in a static field, so one instance serves every request for the
 * life of the process, and any state it keeps is shared across concurrent calls. The controller
 * enforces no order between these calls; any sequence is left to the client and the module. Every
 * action maps exceptions through ExceptionManager.RetornaMensagemDeErro, falling back to 500.
 */
using System;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/Atendimento")]
    [ApiController]
    public class IncluiPeriodicoController : ControllerBase
    {
        /// <summary>
        /// The static field is initialized once, when the type is first used, unlike the
        /// per-instance modules in the other controllers here.
        /// </summary>
        private static IncluiPeriodicoModulo modulo = new IncluiPeriodicoModulo();

        /// <summary>
        /// The request parameter has no [FromBody] attribute but is still read from the body,
        /// because [ApiController] infers body binding for complex types.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(InicializaServicoPeriodicoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("VerificaInicializacaoServicoPeriodico")]
        public ActionResult<InicializaServicoPeriodicoResult> VerificaInicializacaoServicoPeriodico(VerificaInicializacaoServicoPeriodicoRequest request)
        {
            try
            {
                var aa = modulo.VerificaInicializacaoServicoPeriodico(request);
                return Ok(aa);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(IniciaInclusaPeriodicoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("InicializaIncluiPeriodico")]
        public ActionResult<IniciaInclusaPeriodicoResult> InicializaIncluiPeriodico(IniciaInclusaPeriodico request)
        {
            try
            {
                return Ok(modulo.InicializaIncluiPeriodico(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(InclusaoPeriodicoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("BotaoIncluirPeriodico")]
        public ActionResult<InclusaoPeriodicoResult> BotaoIncluirPeriodico(InclusaoPeriodicoRequest request)
        {
            try
            {
                // The route is named BotaoIncluirPeriodico, but the module method called is
                // ValidaBotaoIncluirPeriodico; whatever that method returns becomes the 200 body.
                return Ok(modulo.ValidaBotaoIncluirPeriodico(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("IncluirTipoRevisao")]
        public ActionResult<string> IncluirTipoRevisao(IncluiTipoRevisaoRequest request)
        {
            try
            {
                // The module's string result becomes the 200 body as is.
                return Ok(modulo.IncluirTipoRevisao(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
