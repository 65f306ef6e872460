/*
 * ASP.NET Core controller for the Simova integration log: one GET returns the log parameters for a
 * company and branch, and one POST returns log records matching a filter. Both actions build a
 * SimovaLogModulo, call it once, and log the request with its serialized result. Failures are
 * mapped by ExceptionManager.RetornaMensagemDeErro to a status code, or 500 when none is given.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Parcerias
{  
    [Route("Parcerias/Simova/Log")]
    [ApiController]
    public class SimovaLogController : ControllerBase
    {
        /// <summary>
        /// Obter parametros do Log Simova
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <returns></returns>
        [HttpGet]
        [Route("ObterParametros/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ParametroLogSimovaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametroLogSimovaModel> ObterParametrosLog(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda come from the route and are the module's only inputs for
                // this query.
                var resultado = new SimovaLogModulo(Empresa, Revenda).ObterParametroLog();
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }

        /// <summary>
        /// Consulta o registro do log
        /// </summary>
        /// <param name="filtro">Parametros do Filtro</param>
        /// <returns></returns>
        [HttpPost]
        [Route("Consulta")]
        [ProducesResponseType(200, Type = typeof(List<RegistroLogSimovaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RegistroLogSimovaModel>> ConsultaLog(FiltroLogSimovaModel filtro)
        {
            try
            {
                // The Consulta route carries no company values, so they are read from the posted
                // filter, which is then passed whole to ConsultaLog. A null filter would throw
                // here and be answered by the catch below.
                var resultado = new SimovaLogModulo(filtro.Empresa, filtro.Revenda).ConsultaLog(filtro);
                // The full filter is logged as JSON, so the log records which criteria produced
                // each result list.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The error log omits the filter and keeps only the exception message.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }

    }
}
