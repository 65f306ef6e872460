/*
 * Builds a PreOS PDF report from empresa, revenda and contato route values and returns it as a
 * file named PreOS.pdf for inline display. Errors follow the same mapper-to-status path used by
 * the other controllers here.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using System;
using MelveLin.Application.Oficina.Relatorio;
using MelveLin.ExceptionManager;
using System.Net.Mime;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Controllers.Oficina
{
    [ApiController]
    [Route("Oficina/Relatorios")]
    public class OfiRelatoriosController : ControllerBase
    {
        /// <summary>
        /// Gera o relatório de PreOS filtrando pelo ID do CONTATO.
        /// </summary>
        /// <response code="200">Registro encontrado</response>
        /// <response code="412">
        /// Identificador do Registro não foi encontrado no sistema
        /// </response>
        /// <returns></returns>
        [HttpGet()]
        [Route("GeraPreOS/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraRelatorioPreOS(int empresa, int revenda, long contato)
        {
            try
            {
                // A new report module is created on each request; no module is shared between
                // calls.
                RelatorioPreOsModulo mod = new();
                byte[] relatorio = mod.GeraRelatorio(empresa, revenda, contato);
                // Inline = true yields an "inline" disposition, so browsers display the PDF
                // instead of saving it.
                ContentDisposition cd = new ContentDisposition
                {
                    FileName = "PreOS.pdf",
                    Inline = true,
                };
                // Set by hand because File(byte[], contentType) without a download name adds no
                // Content-Disposition of its own.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // "nosniff" tells browsers to keep the declared application/pdf type rather than
                // guess one from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                return File(relatorio, "application/pdf");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when the mapped result carries no status code.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
