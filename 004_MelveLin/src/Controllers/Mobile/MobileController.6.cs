/*
 * Serves a POST endpoint that hands the whole request model to
 * MobCheckinModulo.CarregaParametrosValoresOrcamento and returns its response. On success, the
 * request and the response are both serialized to JSON in the request log; on failure, the request
 * JSON and the exception message are logged.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.Mobile
{
    public partial class MobileController
    {
        [AcceptVerbs("POST")]
        [Route(nameof(CarregaParametrosValoresOrcamento))]
        [ProducesResponseType(typeof(CarregaParametrosValoresOrcamentoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<CarregaParametrosValoresOrcamentoResponseModel> CarregaParametrosValoresOrcamento(CarregaParametrosValoresOrcamentoRequestModel Parametros)
        {
            try
            {
                // The module is reached through its Application.Mobile.Modulo path, and a new
                // instance is created for each call.
                var result = new Application.Mobile.Modulo.MobCheckinModulo().CarregaParametrosValoresOrcamento(Parametros);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(Parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(Parametros), ex.Message, "", "log");

                // The status code comes from the error result built by RetornaMensagemDeErro, and
                // 500 is used when it carries none; its Value becomes the body.
                return StatusCode(clErrors.StatusCode ?? 500, clErrors.Value);
            }
        }
    }
}
