/*
 * Exposes two POST endpoints for R-9005 records, a save of a single request and a query. Both call
 * one FatEFDReinfEvtRetencoesFonteModulo held in a readonly field, passing the JSON body directly.
 * Exceptions are turned into a status code and body by ExceptionManager.
 */
using System;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9005;

using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie4000.Evt9005
{
    /// <summary>
    /// Routes combine with each action, e.g.
    /// api/FatEFDReinfEvtRetencoesFonte/GravarEFDReinfRetencoesFonte.
    /// </summary>
    [Route("api/FatEFDReinfEvtRetencoesFonte")]
    [ApiController]
    public class FatEFDReinfController : ControllerBase
    {
        /// <summary>
        /// Built when the controller is constructed, once per request under ASP.NET Core's default
        /// controller activation, and shared by both actions.
        /// </summary>
        private readonly FatEFDReinfEvtRetencoesFonteModulo _modulo = new FatEFDReinfEvtRetencoesFonteModulo();

        /// <summary>
        /// Gravar Registro R-9005 (FatEvtRetencoesFonte)
        /// </summary>
        /// <param name="request">Request para Gravar a Estrutura R-9005Fontes</param>
        /// <returns>Retorna um Model do tipo FatEvtRetencoesFonteModel</returns>
        [HttpPost]
        [Route("GravarEFDReinfRetencoesFonte")]
        [ProducesResponseType(200, Type = typeof(FatEvtRetencoesFonteModel))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FatEvtRetencoesFonteModel> GravarEFDReinfRetencoesFonte([FromBody] FatEvtRetencoesFonteRequest request)
        {
            try
            {
                // The declared 200 type is FatEvtRetencoesFonteModel, not the
                // FatEFDReinfRespostaResponse used by the R-4099 save.
                return Ok(_modulo.GravarEFDReinfRetencoesFonte(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Status comes from the mapped result, with 500 when it has none; the body is
                // retorno.Value in every case.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Consultar Estrutura R-9005 (FatEvtRetencoesFonte)
        /// </summary>
        /// <param name="request">Request Para Consultar a Estrutura R-9005Fontes</param>
        /// <returns>Retorna os dados do R-9005 (FatEvtRetencoesFonte)</returns>
        [HttpPost]
        [Route("ConsultarEFDReinfRetencoesFonte")]
        [ProducesResponseType(200, Type = typeof(List<FatConsultaRetencoesFonteResponse>))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatConsultaRetencoesFonteResponse>> ConsultarEFDReinfRetencoesFonte
            ([FromBody] FatConsultaRetencoesFonteRequest request)
        {
            try
            {
                // The request is passed only to the method, since the module instance already
                // exists in the field.
                return Ok(_modulo.ConsultarEFDReinfRetencoesFonte(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


    }
}
