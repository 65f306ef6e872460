/*
 * ASP.NET Core controller with two GET endpoints that trigger integration with Simova through a
 * new SimovaComunicacaoModulo built from the route's Empresa and Revenda. One endpoint sends a
 * given service order; the other sends CDT closing and takes no further key. Each call logs the
 * URL, the route values and the serialized result before returning 200. Any exception is mapped by
 * ExceptionManager.RetornaMensagemDeErro to a status code and body, falling back to 500.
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
    /// <summary>
    /// Actions are served under this prefix, e.g. OrdemServico/1/2/300 at
    /// Parcerias/Simova/Integracao/OrdemServico/1/2/300.
    /// </summary>
    [Route("Parcerias/Simova/Integracao")]
    [ApiController]
    public class SimovaIntegracaoController : ControllerBase
    {
        /// <summary>
        /// Trigger para integrar a OS com a Simova
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <returns></returns>
        [HttpGet]
        [Route("OrdemServico/{Empresa}/{Revenda}/{OrdemServico}")]
        [ProducesResponseType(200, Type = typeof(RetornoIntegracaoSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoIntegracaoSimovaBeltaroModel> IntegraOrdemServico(int Empresa, int Revenda, int OrdemServico)
        {
            try
            {
                // The second argument is always false from this endpoint, and the route offers no
                // way to change it.
                var resultado = new SimovaComunicacaoModulo(Empresa, Revenda).IntegraOrdemServico(OrdemServico, false);
                // The service order number is written into the log input so each integration
                // attempt can be matched to its order.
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
        /// Trigger para integrar o encerramento do CDT com a Simova
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <returns></returns>
        [HttpGet]
        [Route("EncerramentoCDT/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(RetornoIntegracaoSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoIntegracaoSimovaBeltaroModel> IntegraEncerramentoCDT(int Empresa, int Revenda)
        {
            try
            {                
                // Only the company and branch are passed; the module decides which closing data to
                // send.
                var resultado = new SimovaComunicacaoModulo(Empresa, Revenda).IntegraEncerramentoCDT();
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // On failure only the exception message is logged, with no input text.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }
    }
}
