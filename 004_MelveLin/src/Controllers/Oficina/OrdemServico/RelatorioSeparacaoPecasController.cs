/*
 * Serves one service order's parts-separation report as a PDF over GET. The route begins with a
 * slash, so it is absolute rather than built from a controller prefix. The module produces the
 * file content, the controller sets an inline Content-Disposition with a fixed file name and a
 * nosniff header, and any exception is turned into a status code through ExceptionManager,
 * defaulting to 500.
 */
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Mime;
namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [ApiController]
    public class RelatorioSeparacaoPecasController : ControllerBase
    {
        /// <summary>
        /// Retorno o relatorio de separações de peças
        /// </summary>
        /// <param name="Empresa">Empresa</param> 
        /// <param name="Revenda">Revenda</param> 
        /// <param name="NroOs">Número da Ordem de Serviço</param> 
        /// <response code="200">Retorna o PDF</response>
        /// <response code="500">Erro</response>
        [HttpGet]
        [Route("/Oficina/OrdemServico/Manutencao/RelatorioSeparacaoPecas/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult RelatorioSeparacaoPecas(int Empresa, int Revenda, int NroOs)
        {
            try
            {

                // The report is generated in full before any header is written, so a generation
                // error reaches the catch while the response is still unchanged.
                var arquivo = new RelatorioSeparacaoPecasModulo().GeraRelatorio(Empresa, Revenda, NroOs);

                //Definir o nome do arquivo
                var cd = new ContentDisposition
                {
                    FileName = "separacaoPecas.pdf",
                    Inline = true
                };

                // Inline = true renders the header as "inline; filename=separacaoPecas.pdf", so
                // browsers can display the PDF instead of saving it.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // File is called without a download name, so it adds no Content-Disposition of its
                // own that would conflict with the inline header set above.
                return File(arquivo, "application/pdf");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
