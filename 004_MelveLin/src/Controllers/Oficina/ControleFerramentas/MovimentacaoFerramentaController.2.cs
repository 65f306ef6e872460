/*
 * Tool-movement endpoints: one generates a tool romaneio as a downloadable PDF, the other deletes
 * a requisition and returns the module's message. Both use the controller's
 * ofiMovimentoFerramentaServiceModulo and map failures through RetornaMensagemDeErro, defaulting
 * to 500.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Oficina.Modulo;
using System.Net.Mime;

namespace MelveLin.Controllers.Oficina.ControleFerramentas
{
    public partial class MovimentacaoFerramentaController
    {
        [HttpPost, Route("GerarRomaneio")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GerarRomaneioFerramentas(ImpressaoRomaneioRequestModel request)
        {
            try
            {
                // Generation takes two steps: GerarRomaneioFerramentas produces a list of strings,
                // then GeraArquivoPDF turns that list into the PDF bytes. A failure in either step
                // lands in the catch.
                List<string> result = ofiMovimentoFerramentaServiceModulo.GerarRomaneioFerramentas(request);
                // The name uses the server's local time as yyyyMMdd_HHmmss, so two downloads
                // within the same second get identical names.
                ContentDisposition cd = new ContentDisposition
                {
                    FileName = "RomaneioFerramentas - " + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf",
                    DispositionType = "attachment",
                };
                // The header is set by hand because the File call below passes no download name
                // and so adds no Content-Disposition of its own. nosniff tells browsers to keep
                // the declared application/pdf type instead of guessing one.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(ofiMovimentoFerramentaServiceModulo.GeraArquivoPDF(result), "application/pdf");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// The 208 response type with BeltaroDialogConfirmationModel is declared but no path here
        /// sets 208; any such status can only arrive through the error mapping in the catch.
        /// </summary>
        [HttpPost, Route("ExcluirRequisicao")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        public ActionResult<string> ExcluirRequisicao(GetMovimentoFerramentaDelete request)
        {
            try
            {
                // The module's return value becomes the 200 body as is, so the text the client
                // sees is decided entirely by ExcluirRequisicao.
                return Ok(ofiMovimentoFerramentaServiceModulo.ExcluirRequisicao(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
