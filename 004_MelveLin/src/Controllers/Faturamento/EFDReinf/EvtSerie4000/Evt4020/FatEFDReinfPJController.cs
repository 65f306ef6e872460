/*
 * Exposes three POST endpoints for R-4020 records under the api/FatEFDReinfEvtPgtoCredPJ prefix,
 * matching the R-4010 controller's shape: a list save and two queries with shared types. Every
 * action news up a FatEfdReinfEvtPgtoCredPJModulo for that call only, so no module state carries
 * over between requests. Queries use POST too, so their filters travel in the JSON body. Module
 * exceptions are converted by ExceptionManager into a status code and body.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.Controllers;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie4000.Evt4020
{
    /// <summary>
    /// This controller derives from MelveLinControllerBase, unlike the Evt9005, Evt4099 and Evt4040
    /// ones, so any behaviour that base class adds applies only to the 4010 and 4020 endpoints.
    /// </summary>
    [Route("api/FatEFDReinfEvtPgtoCredPJ")]
    [ApiController]
    public class FatEfdReinfPJController : MelveLinControllerBase<FatEfdReinfPJController>
    {
        /// <summary>
        /// Grava Registro R-4020 (FatEvtPgtoCredPJ)
        /// </summary>
        /// <param name="request">Request para Gravar a Estrutura R-4020</param>
        /// <returns>Retorna um Model do tipo FatEFDReinfRespostaResponse</returns>
        [HttpPost]
        [Route("GravarEFDReinfPgtoCredPessoaJuridica")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> GravarEFDReinfPgtoCredPessoaJuridica
            ([FromBody] List<FatEvtPgtoCredPJRequest> request)
        {
            // Invalid or unbindable JSON never reaches this block; [ApiController] answers it with
            // a 400 during model binding.
            try
            {
                // The route combines the class prefix and this action's route, giving
                // api/FatEFDReinfEvtPgtoCredPJ/GravarEFDReinfPgtoCredPessoaJuridica; the list is
                // saved by a single module call.
                return Ok(new FatEfdReinfEvtPgtoCredPJModulo().GravarEFDReinfPgtoCredPessoaJuridica(request));
            }
            catch (Exception ex)
            {
                // The error mapper's result supplies both the status and the body; nothing is
                // rethrown, so exception filters and middleware see a normal result.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) covers a mapping with no status, e.g. StatusCode null
                // gives 500 while StatusCode 404 would be passed through unchanged.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Consultar Estrutura R-4020 (FatEvtPgtoCredPJ)
        /// </summary>
        /// <param name="request">Request Para Consultar a Estrutura R-4020</param>
        /// <returns>Retorna os dados do R-4020 (FatEvtPgtoCredPJ)</returns>
        [HttpPost]
        [Route("ConsultarPgtoCredPessoaJuridica")]
        [ProducesResponseType(200, Type = typeof(List<FatConsultaPgtoCredPJResponse>))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatConsultaPgtoCredPJResponse>> ConsultarPgtoCredPessoaJuridica
            ([FromBody] FatConsultaPgtoCredPJRequest request)
        {
            try
            {
                // The constructor that takes the request is used for queries, with the same object
                // passed again to ConsultarPgtoCredPessoaJuridica.
                return Ok(new FatEfdReinfEvtPgtoCredPJModulo(request).ConsultarPgtoCredPessoaJuridica(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// This action has no XML doc; it mirrors ConsultarPgtoCredPessoaJuridica in types and
        /// error handling and differs only by route and by calling ConsultarPgtoCredPJEnvio on the
        /// module.
        /// </summary>
        [HttpPost]
        [Route("ConsultarPgtoCredPJEnvio")]
        [ProducesResponseType(200, Type = typeof(List<FatConsultaPgtoCredPJResponse>))]
        [ProducesResponseType(400, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatConsultaPgtoCredPJResponse>> ConsultarPgtoCredPJEnvio([FromBody] FatConsultaPgtoCredPJRequest request)
        {
            try
            {
                // A fresh module is built here as well, so this query shares nothing with an
                // earlier ConsultarPgtoCredPessoaJuridica call.
                return Ok(new FatEfdReinfEvtPgtoCredPJModulo(request).ConsultarPgtoCredPJEnvio(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
