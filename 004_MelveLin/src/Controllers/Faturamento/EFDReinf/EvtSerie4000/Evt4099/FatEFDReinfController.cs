/*
 * Exposes two POST endpoints for R-4099 records, one to save a single request and one to query.
 * Unlike the list-based controllers, both actions share one module instance held in a readonly
 * field and called with the request only. Module exceptions are converted into a status code and
 * body by ExceptionManager.
 */
using System;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4099;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4099;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4099;

using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie4000.Evt4099
{
    /// <summary>
    /// Shares the class name FatEFDReinfController with the R-4040 and R-9005 controllers; only the
    /// namespace and this route prefix tell them apart.
    /// </summary>
    [Route("api/FatEFDReinfEvtFechAber")]
    [ApiController]
    public class FatEFDReinfController : ControllerBase
    {
        /// <summary>
        /// Created with the controller; ASP.NET Core builds a controller per request by default, so
        /// this instance serves one request unless controller activation is changed.
        /// </summary>
        private readonly FatEFDReinfEvtFechAberModulo _modulo = new FatEFDReinfEvtFechAberModulo();

        /// <summary>
        /// Gravar Registro R-4099 (FatEvtFechAber)
        /// </summary>
        /// <param name="request">request para Gravar a Estrutura R-4099FechAber</param>
        /// <returns>Retorna um Model do tipo FatEFDReinfRespostaResponse</returns>
        [HttpPost]
        [Route("GravarEFDReinfFechAber4000")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> GravarEFDReinfFechAber4000([FromBody] FatEvtFechAberRequest request)
        {
            try
            {
                // Saves a single FatEvtFechAberRequest rather than a list, through the shared
                // field instead of a new module.
                return Ok(_modulo.GravarEFDReinfFechAber4000(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped StatusCode decides the response; when it is null the reply is 500
                // with retorno.Value as body.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Consultar Estrutura R-4099 (FatEvtFechAber)
        /// </summary>
        /// <param name="request">Consulta Para Consultar a Estrutura R-4099FechAber</param>
        /// <returns>Retorna os dados do R-4099 (FatEvtFechAber)</returns>
        [HttpPost]
        [Route("ConsultarEFDReinfFechAber4000")]
        [ProducesResponseType(200, Type = typeof(List<FatEFDEvtFechAberResponse>))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatEFDEvtFechAberResponse>> ConsultarEFDReinfFechAber4000
            ([FromBody] FatConsultaFechAberRequest request)
        {
            try
            {
                // The query gets only the request argument; no constructor receives it, as the
                // module was built before the request arrived.
                return Ok(_modulo.ConsultarEFDReinfFechAber4000(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


    }
}
