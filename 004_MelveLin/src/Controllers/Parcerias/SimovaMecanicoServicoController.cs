/*
 * ASP.NET Core controller that links mechanics to services on a service order for the Simova
 * integration. The GET action returns the structured listing for one order, and the POST action
 * saves the assignments sent in the body for that order. Both create a SimovaMecanicoServicoModulo
 * from the route's Empresa and Revenda, call it once, log the URL, input and serialized result
 * through CNPUtils.GravaLogRequest, and return 200. On any exception,
 * ExceptionManager.RetornaMensagemDeErro supplies the status code, or 500 when it gives none.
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

namespace MelveLin.Controllers.Parcerias
{  
    [Route("Parcerias/Simova/MecanicoServico")]
    [ApiController]
    public class SimovaMecanicoServicoController : ControllerBase
    {
        /// <summary>
        /// Consulta o listagem estruturada do mecanico e serviço
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="OrdemServico"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("Consulta/{Empresa}/{Revenda}/{OrdemServico}")]
        [ProducesResponseType(200, Type = typeof(MecanicoServicoOrdemServicoCdsSimovaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MecanicoServicoOrdemServicoCdsSimovaModel> ConsultaMecanicoServicoOrdemServico(int Empresa, int Revenda, int OrdemServico)
        {
            try
            {
                // The service order number from the route selects which order's mechanics and
                // services are listed.
                var resultado = new SimovaMecanicoServicoModulo(Empresa, Revenda).ConsultaListagemMecanicoServicoOrdemServico(OrdemServico);
                // The log input is built from the three route values, since this action has no
                // body.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Ordem de Servico: {OrdemServico}", JsonConvert.SerializeObject(resultado), "", "log");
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
        /// Salva o mecanico com o serviço
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="OrdemServico"></param>
        /// <param name="MecanicoServico"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("Salva/{Empresa}/{Revenda}/{OrdemServico}")]
        [ProducesResponseType(200, Type = typeof(RetornoSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoSimovaBeltaroModel> SalvaMecanicoServicoOrdemServico(int Empresa, int Revenda, int OrdemServico, SalvaMecanicoServicoOrdemServicoSimovaModel MecanicoServico)
        {
            try
            {
                // The order number comes from the route, while the mechanic and service data comes
                // from the JSON body; both go to the module together.
                var resultado = new SimovaMecanicoServicoModulo(Empresa, Revenda).SalvaMecanicoServicoOrdemServico(OrdemServico, MecanicoServico);
                // Only the body is logged as input, so the order number appears in the logged URL
                // rather than in the input text.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(MecanicoServico), JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                // When the mapped status code is null, the save failure is returned as 500 with
                // the mapped body.
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }
    }
}
