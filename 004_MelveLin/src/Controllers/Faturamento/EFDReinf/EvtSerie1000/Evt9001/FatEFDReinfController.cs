/*
 * Records and queries event 9001 data through two POST endpoints. Both read a body model and call
 * FatEfdReinfEvtTotalModulo. The request and response types come from the Evt9005 namespaces, and
 * the reply type is FatEFDReinfRespostaResponse. Every failure goes through ExceptionManager,
 * which sets the response status.
 */
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie1000.Evt9001;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie1000.Evt9001
{
    /// <summary>
    /// Controller que representa Evento 9001 - Retenções da Fonte
    /// </summary>
    [Route("api/FatEFDReinfEvtTotal")]
    [ApiController]
    public class FatEFDReinfController : ControllerBase
    {
        /// <summary>
        /// Both actions share this one module instance, and a new one is created with each
        /// controller instance.
        /// </summary>
        private readonly FatEfdReinfEvtTotalModulo _modulo = new FatEfdReinfEvtTotalModulo();

        /// <summary>
        /// Grava os dados do Evento 9001 - Retenções da Fonte
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GravarEFDReinfEvtTotal")]
        [ProducesResponseType(typeof(FatEFDReinfRespostaResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FatEFDReinfRespostaResponse> GravarEFDReinfEvtTotal([FromBody] FatEvtRetencoesFonteRequest request)
        {
            try
            {
                // The module's response object is returned as the 200 body unchanged.
                return Ok(_modulo.GravarEFDReinfEvtTotal(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The status comes from the mapper's StatusCode, or 500 when it is null. For
                // example, a mapped 400 returns 400 with the mapper's Value as the body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Consulta dados Evento 9001 - Retenções da Fonte
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("ConsultarEFDReinfEvtTotal")]
        [ProducesResponseType(typeof(List<FatConsultaRetencoesFonteResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<FatConsultaRetencoesFonteResponse>> ConsultarEFDReinfEvtTotal([FromBody]FatConsultaRetencoesFonteRequest request)
        {
            try
            {
                // This query uses POST so its filter can travel as a JSON body, and the module's
                // list is returned as is.
                return Ok(_modulo.ConsultarEFDReinfEvtTotal(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
