/*
 * Returns Hyundai workshop check-lists for a service order or a consultant check-in, passing the
 * customer email from the request body to fabricaHyundai. Every call is logged with
 * CNPUtils.GravaLogRequest using the full request URL, whether it succeeds or fails. Any exception
 * becomes a 400 that carries only the exception message.
 */
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Hyundai;
using MelveLin.DTO.Models.Fabrica.Zalvirio;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.Hyundai.Models;
using MelveLin.Fabrica.Zalvirio.Modulo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.Hyundai
{
    public partial class FabricaHyundaiController
    {
        [HttpPost]
        [Route("ObterCheckList/{Empresa}/{Revenda}/{NroOrdemServico}")]
        public ActionResult<string> ObterCheckList(int Empresa, int Revenda, int NroOrdemServico, ObterCheckListModel obj)
        {
            try
            {
                string ret = fabricaHyundai.ObterCheckList(Empresa, Revenda, NroOrdemServico, obj.emailCliente);

                // The body is serialized into the log here, while the consultant route logs null
                // in its place.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(obj), ret);

                return Ok(ret);
            }
            catch (Exception e)
            {
                // If obj is null, reading obj.emailCliente throws and lands here. JsonConvert then
                // serializes null as the text "null" in the log.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(obj), e.Message);
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// AcceptVerbs("Post") limits this route to POST, the same effect as HttpPost on the other
        /// action.
        /// </summary>
        [AcceptVerbs("Post")]
        [Route("ObterCheckListCondultor/{Empresa}/{Revenda}/{NroCheckin}")]
        public ActionResult<string> ObterCheckListCondultor(int Empresa, int Revenda, int NroCheckin, ObterCheckListModel obj)
        {
            try
            {
                var ret = fabricaHyundai.ObterCheckListConsultor(Empresa, Revenda, NroCheckin, obj.emailCliente);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ret);

                return Ok(ret);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(400, e.Message);
            }
        }
    }
}
