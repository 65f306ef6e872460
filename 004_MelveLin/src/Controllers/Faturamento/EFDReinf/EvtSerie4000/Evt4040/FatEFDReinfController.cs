/*
 * Exposes two POST endpoints for R-4040 records: one saves a list of requests and one runs a
 * query. Both build a new FatEFDReinfEvtBenefNaoIdentificadoModulo per call, the query passing the
 * request to the constructor as well as the method. Exceptions are caught and converted by
 * ExceptionManager into a status code and body.
 */
using System;

using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4040;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4040;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4040;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4040;

using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie4000.Evt4040
{
    /// <summary>
    /// Derives from ControllerBase directly, so nothing from MelveLinControllerBase applies here.
    /// </summary>
    [Route("api/FatEFDReinfEvtBenefNaoIdentificado")]
    [ApiController]
    public class FatEFDReinfController : ControllerBase
    {
        /// <summary>
        /// Grava Registro R-4040 (FatEvtBenefNaoIdentificado)
        /// </summary>
        /// <param name="request">Request para Gravar a Estrutura R-4040</param>
        /// <returns>Retorna um Model do tipo FatEvtBenefNaoIdentificadoModel</returns>
        [HttpPost]
        [Route("GravarEFDReinfBenefNaoIdentificado")]
        [ProducesResponseType(200, Type = typeof(FatEvtBenefNaoIdentificadoModel))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FatEvtBenefNaoIdentificadoModel> GravarEFDReinfBenefNaoIdentificado(
            [FromBody] List<FatEvtBenefNaoIdentificadoRequest> request)
        {
            // A body that fails model binding is rejected with a 400 by [ApiController] before
            // this runs.
            try
            {
                // The input is a list but the declared 200 type is a single
                // FatEvtBenefNaoIdentificadoModel, whatever the module returns for the batch.
                return Ok(new FatEFDReinfEvtBenefNaoIdentificadoModulo().GravarEFDReinfBenefNaoIdentificado(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the mapper becomes 500; any other mapped status is sent
                // as is with retorno.Value as body.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Consultar Estrutura R-4040 (FatEvtBenefNaoIdentificado)
        /// </summary>
        /// <param name="request">Request Para Consultar a Estrutura R-4040</param>
        /// <returns>Retorna os dados do R-4040 (FatEvtBenefNaoIdentificado)</returns>
        [HttpPost]
        [Route("ConsultarEFDReinfBenefNaoIdentificado")]
        [ProducesResponseType(200, Type = typeof(List<FatConsultaBenefNaoIdentificadoResponse>))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatConsultaBenefNaoIdentificadoResponse>> ConsultarEFDReinfBenefNaoIdentificado
            ([FromBody] FatConsultaBenefNaoIdentificadoRequest request)
        {
            try
            {
                // The request object goes to both the constructor and
                // ConsultarEFDReinfBenefNaoIdentificado; no other query route exists in this
                // controller.
                return Ok(new FatEFDReinfEvtBenefNaoIdentificadoModulo(request)
                    .ConsultarEFDReinfBenefNaoIdentificado(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


    }
}
