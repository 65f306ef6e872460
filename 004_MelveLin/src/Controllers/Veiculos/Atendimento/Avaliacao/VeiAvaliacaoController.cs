/*
 * Serves a PDF report for an Empresa and Revenda pair over HTTP GET, returning the report module's
 * bytes with inline display headers, or turning any failure into a status code and body via
 * ExceptionManager.
 */
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos.Atendimento.Avaliacao
{
    [Route("Veiculos/Atendimento/Avaliacao/FichaAvaliacao")]
    [ApiController]
    public class VeiAvaliacaoController : ControllerBase
    {
        RelatorioFichaAvaliacaoModulo moduloRelatorio = new();

        [HttpGet("GeraRelatorioFichaAvaliacao/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult GeraRelatorioFichaAvaliacao(int Empresa, int Revenda)
        {
            try
            {
                byte[] fileContent = moduloRelatorio.GeraRelatorio(Empresa, Revenda);

                // Inline = true asks the browser to show the PDF rather than download it,
                // suggesting FichaAvaliacao.pdf as its name.
                var arquivo = new ContentDisposition
                {
                    FileName = "FichaAvaliacao.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", arquivo.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // No download name is passed here, so the header added above sets the disposition.
                return File(fileContent, "application/pdf");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the mapped error falls back to 500.
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
    }
}
