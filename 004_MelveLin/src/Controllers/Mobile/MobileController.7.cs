/*
 * Serves a GET validation endpoint whose outcome is signalled by success or failure, not by a
 * computed value. MobileMetodos.VerificaValores runs for Empresa, Revenda and the two optional
 * numbers, and if it returns without throwing, the response is always true.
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
        /// <summary>
        /// nroOs and nroCheckin are not in the route template, so they bind from the query string
        /// and stay null when absent. For example, Lorneren/Moto/Valida/1/2?nroOs=10 leaves
        /// nroCheckin null.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lorneren/Moto/Valida/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> VerificaValores(int Empresa, int Revenda, int? nroOs = null, int? nroCheckin = null)
        {
            try
            {
                MobileMetodos.VerificaValores(Empresa, Revenda, nroOs, nroCheckin);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} /  Revenda: {Revenda} / NroOs: {nroOs} / NroCheckin: {nroCheckin}", "True", "", "log");

                return Ok(true);
            }
            catch (Exception ex)
            {
                var clErrors = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} /  Revenda: {Revenda} / NroOs: {nroOs} / NroCheckin: {nroCheckin}", ex.Message, "", "log");

                // The failure status comes from the error result, or 500 when it has none. The log
                // line records the exception message where the success path writes True.
                return StatusCode(clErrors.StatusCode ?? 500, clErrors.Value);
            }
        }
    }
}
