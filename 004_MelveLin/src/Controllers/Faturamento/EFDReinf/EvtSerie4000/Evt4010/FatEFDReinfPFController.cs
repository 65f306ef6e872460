/*
 * Exposes three POST endpoints for R-4010 records under the api/FatEFDReinfEvtPgtoCredPF prefix:
 * one saves a list of records, and two run queries that share the same request and response types
 * but call different module methods. Each action builds its own FatEfdReinfEvtPgtoCredPFModulo,
 * passes it the JSON body and returns the module's result with a 200. An exception thrown by the
 * module is caught and turned into a status code and body by ExceptionManager, so it is answered
 * here instead of reaching later middleware.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.Controllers;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie4000.Evt4010
{
    /// <summary>
    /// This controller derives from MelveLinControllerBase and mirrors the 4020 controller endpoint
    /// for endpoint, so a change made to one usually belongs in the other.
    /// </summary>
    [Route("api/FatEFDReinfEvtPgtoCredPF")]
    [ApiController]
    public class FatEfdReinfPFController : MelveLinControllerBase<FatEfdReinfPFController>
    {
        /// <summary>
        /// Grava Registro R-4010 (FatEvtPgtoCredPF)
        /// </summary>
        /// <param name="request">Request para Gravar a Estrutura R-4010</param>
        /// <returns>Retorna um Model do tipo FatEFDReinfRespostaResponse</returns>
        [HttpPost]
        [Route("GravarEFDReinfPgtoCredPessoaFisica")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> GravarEFDReinfPgtoCredPessoaFisica
            ([FromBody] List<FatEvtPgtoCredPFRequest> request)
        {
            // Because the class carries [ApiController], a body that fails to bind or validate
            // gets an automatic 400 before this try runs, in ASP.NET Core's ProblemDetails shape
            // rather than BeltaroExceptionModel.
            try
            {
                // The save path uses the parameterless module constructor and hands over the whole
                // list in one call, so a throw anywhere in it yields a single error response, not
                // per-item results.
                return Ok(new FatEfdReinfEvtPgtoCredPFModulo().GravarEFDReinfPgtoCredPessoaFisica(request));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an object whose nullable StatusCode
                // picks the HTTP status and whose Value becomes the response body.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status falls back to 500: a mapped StatusCode of 400 gives a 400, while
                // null gives 500; the status is not limited to the 400 and 500 declared above.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Consultar Estrutura R-4010 (FatEvtPgtoCredPF)
        /// </summary>
        /// <param name="request">Request Para Consultar a Estrutura R-4010</param>
        /// <returns>Retorna os dados do R-4010 (FatEvtPgtoCredPF)</returns>
        [HttpPost]
        [Route("ConsultarPgtoCredPF")]
        [ProducesResponseType(200, Type = typeof(List<FatConsultaPgtoCredPFResponse>))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatConsultaPgtoCredPFResponse>> ConsultarPgtoCredPessoaFisica
            ([FromBody] FatConsultaPgtoCredPFRequest request)
        {
            try
            {
                // Unlike the save path, the query module receives the request twice, in its
                // constructor and as the method argument, both being the same deserialized body.
                return Ok(new FatEfdReinfEvtPgtoCredPFModulo(request).ConsultarPgtoCredPessoaFisica(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Takes and returns the same types as ConsultarPgtoCredPF but is routed separately and
        /// served by the module's ConsultarPgtoCredPFEnvio, so any difference between the two
        /// queries lies inside the module.
        /// </summary>
        [HttpPost]
        [Route("ConsultarPgtoCredPFEnvio")]
        [ProducesResponseType(200, Type = typeof(List<FatConsultaPgtoCredPFResponse>))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatConsultaPgtoCredPFResponse>> ConsultarPgtoCredPFEnvio([FromBody] FatConsultaPgtoCredPFRequest request)
        {
            try
            {
                return Ok(new FatEfdReinfEvtPgtoCredPFModulo(request).ConsultarPgtoCredPFEnvio(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
