/*
 * Exposes HTTP endpoints that save and query a company's integration parameters. Each action
 * creates a new SimovaParametrosModulo, delegates the work to it, logs the request URL with the
 * serialized input and result through FENLEMEXUtils.GravaLogRequest, and returns 200. On any
 * exception, ExceptionManager maps the error to a status code and payload, and the exception
 * message is logged. The controller has no fields, so the two actions share no state.
 */
using System;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Parcerias.Modulo;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using MelveLin.Utils.FENLEMEXComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using MelveLin.Geral.Compartilhado;

namespace MelveLin.Controllers.Parcerias
{
    /// <summary>
    /// Action routes append to this prefix, e.g. POST Parcerias/Simova/Parametros/Salva.
    /// </summary>
    [Route("Parcerias/Simova/Parametros")]
    [ApiController]
    public class SimovaParametrosController : ControllerBase
    {
        #region SalvaParametro
        /// <summary>
        /// Metodo usado para salvar os parametros da empresa
        /// </summary>
        /// <param>Object</param>
        [AcceptVerbs("POST")]
        [Route("Salva")]
        [ProducesResponseType(200, Type = typeof(RetornoSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoSimovaBeltaroModel> SalvaParametro(ParametroIntegracaoSalvaSimovaModel parametro)
        {
            try
            {

                // The success log is written only after this call returns, so a failed save is
                // logged by the catch block instead.
                RetornoSimovaBeltaroModel retorno = new SimovaParametrosModulo().SalvaParametro(parametro);
                // Logging is inside the try, so if it throws, the catch below returns an error
                // even though the save already ran.
                FENLEMEXUtils.GravaLogRequest(this.Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametro), JsonConvert.SerializeObject(retorno));
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex)
                    ;
                // The error log keeps only the exception message; the request payload is passed as
                // null.
                FENLEMEXUtils.GravaLogRequest(this.Request.GetDisplayUrl(), null, ex.Message);
                // Falls back to 500 when the mapped result has no status code.
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
        #endregion
        #region ConsultaParametro
        /// <summary>
        /// Metodo usado para consultar os parametros da empresa
        /// </summary>
        /// <param>Object</param>
        [AcceptVerbs("GET")]
        [Route("Consulta/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ParametroIntegracaoConsultaSimovaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametroIntegracaoConsultaSimovaModel> ConsultaParametro(int Empresa, int Revenda)
        {
            try
            {
                // Route values bind by position, e.g. Consulta/3/7 gives Empresa 3 and Revenda 7.
                ParametroIntegracaoConsultaSimovaModel retorno = new SimovaParametrosModulo().ConsultaParametro(Empresa, Revenda);
                // There is no request body, so the route values are logged as text instead of
                // JSON.
                FENLEMEXUtils.GravaLogRequest(this.Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", JsonConvert.SerializeObject(retorno));
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex)
                    ;
                FENLEMEXUtils.GravaLogRequest(this.Request.GetDisplayUrl(), null, ex.Message);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        #endregion
    }
}
