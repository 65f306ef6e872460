/*
 * Exposes two POST actions for the owner-manual label report, each creating a new
 * RelatorioImpressaoEtiquetaParaManual from the same parameter type. One returns the matching rows
 * as data, and the other returns the rendered report as a PDF. Errors in both go through
 * ExceptionManager, whose status code is used when set and 500 otherwise.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route("Veiculos/Cadastros/ImpressaoEtiquetaManualProprietario")]
    public class VeiImpressaoEtiquetaManualProprietarioController : ControllerBase
    {
        [Route("ConsultaEtiquetaManualProprietario")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(List<ResultadoQueryImpressaoManualProprietario>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResultadoQueryImpressaoManualProprietario>> ConsultaEtiquetaManualProprietario(ParametrosImpressaoManualProprietarioRelatorio parametros)
        {
            try
            {
                return Ok(new RelatorioImpressaoEtiquetaParaManual().ConsultaEtiquetasParaImpressao(parametros));
            }
            catch (System.Exception e)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode from the manager falls back to 500, while a message carrying
                // StatusCode 400 keeps 400.
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }

        }

        [Route("GerarRelatorioEitquetaManual")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GerarRelatorioEitquetaManual(ParametrosImpressaoManualProprietarioRelatorio parametros)
        {
            try
            {
                byte[] arquivo = (new RelatorioImpressaoEtiquetaParaManual()).GerarRelatorioEtiquetaManual(parametros);
                // Inline asks the client to show the PDF rather than save it, under the file name
                // given here.
                ContentDisposition cd = new ContentDisposition { FileName = "EtiquetaManualProprietario.pdf", Inline = true };
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // Stops browsers from guessing any content type other than application/pdf.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // File() is given no download name, so the inline header above is kept.
                return File(arquivo, "application/pdf");
            }
            catch (System.Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }
    }
}
