/*
 * Serves a POST endpoint that takes Empresa, Revenda and NroOrdemServico from the route and
 * emailCliente from the body. It runs ObterCheckList on a new ChecklistMecanicoModulo and returns
 * the result as the 200 body; any exception becomes a 400.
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
        [HttpPost]
        [Route(nameof(ObterCheckList) + "/{Empresa}/{Revenda}/{NroOrdemServico}")]
        public ActionResult<string> ObterCheckList(int Empresa, int Revenda, int NroOrdemServico, ObterCheckListMecanicoModal obj)
        {
            try
            {
                var result = new ChecklistMecanicoModulo().ObterCheckList(Empresa, Revenda, NroOrdemServico, obj.emailCliente);

                // The request summary is logged as null. result.ToString() throws if the module
                // returns null, which sends the request to the catch block.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, result.ToString(), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }
    }
}
