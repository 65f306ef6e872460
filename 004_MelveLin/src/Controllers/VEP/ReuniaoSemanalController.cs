/*
 * Serves the weekly-meeting data over HTTP by passing each POST request body, unchanged, to one
 * ReuniaoSemanalModulo held in a field and returning that module's result with status 200. Most
 * actions come in pairs for one measure: a table route and an "ObjetivoVsRealizado" chart route,
 * for faturamento, lucro, contatos and ticket. A single summary action takes a
 * RequestListaVendedoresPesquisaModel instead of RequestModel. Every action catches any exception
 * and answers with the status code and body that ExceptionManager.RetornaMensagemDeErro builds, so
 * no exception reaches the framework.
 */
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.VEP
{
    /// <summary>
    /// Each action route is appended to this prefix, so the billing table is served at
    /// VendaExternaPecas/ReuniaoSemanal/ObterTabelaFaturamento.
    /// </summary>
    [Route("VendaExternaPecas/ReuniaoSemanal")]
    [ApiController]
    public class ReuniaoSemanalController : ControllerBase
    {
        /// <summary>
        /// All actions on an instance share this one module. ASP.NET Core creates a new controller
        /// for each request by default, so separate requests do not share it.
        /// </summary>
        ReuniaoSemanalModulo reuniaoSemanal = new ReuniaoSemanalModulo();

        /// <summary>
        /// These attributes only describe the responses for API documentation. The body actually
        /// returned is whatever the module or the exception manager produces.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(ReuniaoSemanalModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterReuniaoSemanalDiasUteis")]
        public ActionResult<ReuniaoSemanalModel> ObtemResumoReuniaoSemanal(RequestListaVendedoresPesquisaModel request)
        {
            // With [ApiController], the complex parameter is bound from the JSON body, and an
            // invalid model is rejected with 400 before this method runs.
            try
            {
                ReuniaoSemanalModel lista = reuniaoSemanal.ObtemResumoReuniaoSemanal(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                // The exception manager turns the exception into an ObjectResult, whose status
                // code and value are copied into the response below.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the result carries no status code, 500 is used. For example, a null
                // StatusCode gives 500, while 412 passes through as 412.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
        /// <summary>
        /// This is the table half of the faturamento pair. The route below is its chart counterpart
        /// and takes the same RequestModel.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(TabelaFaturamento))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterTabelaFaturamento")]
        public ActionResult<TabelaFaturamento> ReuniaoSemanalFaturamento(RequestModel request)
        {
            try
            {
                var lista = reuniaoSemanal.ReuniaoSemanalFaturamento(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
        /// <summary>
        /// The chart routes return GraficoObjetivoRealizado, the same response type for every
        /// measure, so a client can render all four charts with one shape.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(GraficoObjetivoRealizado))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterObjetivoVsRealizadoFaturamento")]
        public ActionResult<GraficoObjetivoRealizado> GraficoFaturamento(RequestModel request)
        {
            try
            {
                GraficoObjetivoRealizado lista = reuniaoSemanal.GraficoFaturamento(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// This is the lucro table route. Its chart counterpart below is named LucroBruto.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(TabelaRentabilidade))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterTabelaLucro")]
        public ActionResult<TabelaRentabilidade> ReuniaoSemanalRentabilidade(RequestModel request)
        {
            try
            {
                var lista = reuniaoSemanal.ReuniaoSemanalRentabilidade(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(GraficoObjetivoRealizado))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterObjetivoVsRealizadoLucroBruto")]
        public ActionResult<GraficoObjetivoRealizado> GraficoLucroBruto(RequestModel request)
        {
            try
            {
                GraficoObjetivoRealizado lista = reuniaoSemanal.GraficoLucroBruto(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// This is the contacts pair, with the same request type and error handling as the other
        /// pairs.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(TabelaContatos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterTabelaContatos")]
        public ActionResult<TabelaContatos> ReuniaoSemanalContatos(RequestModel request)
        {
            try
            {
                var lista = reuniaoSemanal.ReuniaoSemanalContatos(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(GraficoObjetivoRealizado))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterObjetivoVsRealizadoContatos")]
        public ActionResult<GraficoObjetivoRealizado> GraficoContatos(RequestModel request)
        {
            try
            {
                GraficoObjetivoRealizado lista = reuniaoSemanal.GraficoContatos(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
        
        /// <summary>
        /// The 200 response for the ticket table is documented with TabelaContatos, the same type
        /// as the contacts table above.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(TabelaContatos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterTabelaTicket")]
        public ActionResult<TabelaContatos> ReuniaoSemanalTicket(RequestModel request)
        {
            try
            {
                var lista = reuniaoSemanal.ReuniaoSemanalTicket(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// This is the last chart route. Like the others, it passes the request to the shared
        /// module field.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(GraficoObjetivoRealizado))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterObjetivoVsRealizadoTicketMedio")]
        public ActionResult<GraficoObjetivoRealizado> GraficoTicketMedio(RequestModel request)
        {
            try
            {
                GraficoObjetivoRealizado lista = reuniaoSemanal.GraficoTicketMedio(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
    }
}
