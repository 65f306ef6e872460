/*
 * Serves report HTTP endpoints on a partial controller: a lost-sale Excel export, a list of
 * reasons, a schedule-unblocking list and its Excel export. Each action builds a fresh module or
 * report object per request, passes it the route values or request body, and returns either the
 * result with status 200 or a generated workbook as a file. No state is shared between actions,
 * and any exception is turned by ExceptionManager into a status code and response body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mime;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    public partial class RelatoriosController : ControllerBase
    {
        [HttpPost("VendaPerdida/Detalhes/ComprouOutroVeiculo/Excel")]
        public ActionResult VendaPerdidaDetalhesComprouOutroVeiculoExcel(VendaPerdidaDetalhesComprouOutroVeiculoExcelRequest Filtros)
        {
            try
            {
                // The report is created inside each call, so nothing carries over from one request
                // to the next.
                var report = new VendaPerdidaReport();
                var planilhaExcel = report.GeraPlanilhaExcelAnaliticoComprouOutroVeiculo(Filtros);

                // The workbook bytes and the file name both come from the report's result. Giving
                // a generic binary content type together with a file name makes ASP.NET Core send
                // the workbook as a download attachment.
                return File(planilhaExcel.arquivoExcel, "application/octet-stream", planilhaExcel.nomeArquivo);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the exception manager sets no status code, the ?? falls back to 500, so an
                // error it does not classify still returns Internal Server Error with the
                // manager's message body.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpGet("DesbloqueioAgendas/Lista/Motivos/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<GerMotivoModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<GerMotivoModel>> DesbloqueioAgendasMotivos(int empresa, int revenda)
        {
            try
            {
                // Only empresa and revenda come from the route; the other three arguments are
                // fixed literals, so every caller gets the same selection.
                var motivos = new GerMotivoModulo().SelecionarMotivo(empresa, revenda, "0", false, true);
                return Ok(motivos);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("DesbloqueioAgendas/Lista")]
        [ProducesResponseType(typeof(List<DesbloqueioAgendasModulo>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateResult>> ObterListaDesbloqueioAgendas([FromBody] DesbloqueioAgendasRequest Request)
        {
            try
            {
                DesbloqueioAgendasModulo Modulo = new DesbloqueioAgendasModulo();

                // The request body is passed unchanged to the module, which does all the
                // filtering, and the list it returns is wrapped in a 200 response.
                return Ok(Modulo.ObterDesbloqueioAgendas(Request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("DesbloqueioAgendas/Excel")]
        [ProducesResponseType(typeof(FileContentResult), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult DesbloqueioAgendasExcel([FromBody] DesbloqueioAgendasExcelRequest Request)
        {
            try
            {
                DesbloqueioAgendasReport Report = new DesbloqueioAgendasReport();
                // This calls the Sintetico generator rather than the Analitico one used by the
                // lost-sale export, and returns the result the same way.
                var planilhaExcel = Report.GeraPlanilhaExcelSintetico(Request);
                return File(planilhaExcel.arquivoExcel, "application/octet-stream", planilhaExcel.nomeArquivo);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
