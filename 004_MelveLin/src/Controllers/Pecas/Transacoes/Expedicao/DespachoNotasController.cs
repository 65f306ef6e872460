/*
 * Serves three POST endpoints under Pecas/Transacoes/Expedicao: the dispatch-note list, a dispatch
 * report returned as an inline PDF, and a department selection query. The first two delegate to
 * one module object held by the controller, while the third builds its query from the posted
 * filter through a static method on GerDepartamento. Every action uses the same try/catch, turning
 * any exception into a status code and body from ExceptionManager.
 */
using MelveLin.Application.Pecas.Modulo;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Pecas;
using MelveLin.Pecas.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Net.Mime;

namespace MelveLin.Controllers.Pecas.Transacoes.Expedicao
{
    [Route("Pecas/Transacoes/Expedicao")]
    [ApiController]
    public class DespachoNotasController : ControllerBase
    {
        /// <summary>
        /// Created with the controller instead of being injected, so the module lives exactly as
        /// long as the controller instance that owns it.
        /// </summary>
        private readonly DespachoNotasModulo despachoNotasModulo = new();

        #region DespachoNotas
        /// <summary>
        /// Retorna a lista de despacho de notas
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [ProducesResponseType(200, Type = typeof(List<RetornoDespachoNotasModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost(nameof(ObterListaDespachoNotas))]
        public ActionResult<List<RetornoDespachoNotasModel>> ObterListaDespachoNotas(DespachoNotasModel model)
        {
            try
            {
                return Ok(despachoNotasModulo.ObterListaDespachoNotas(model));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error result carries no status code, the response falls back to 500
                // with the error body from Value.
                return StatusCode(erroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, erroRetorno.Value);
            }
        }

        /// <summary>
        /// Gera o relatório de despacho
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost(nameof(GerarRelatorioDespacho))]
        public ActionResult<byte[]> GerarRelatorioDespacho(GerarRelatorioDespachoNotasModel model)
        {
            try
            {
                var binario = despachoNotasModulo.GerarRelatorioDespacho(model);

                // Inline = true makes the header read "inline; filename=RelatorioDespacho.pdf", so
                // browsers show the PDF instead of downloading it.
                var cd = new ContentDisposition { FileName = "RelatorioDespacho.pdf", Inline = true, };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                // Tells browsers to keep to the declared application/pdf type rather than guessing
                // one from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                // No download name is passed to File, since that would make the framework write
                // its own Content-Disposition header as an attachment.
                return File(binario, "application/pdf");

            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, erroRetorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(CNPComponentes.SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CNPComponentes.SelRegistro> SelRegistroDepartamento(GerDepartamento filtro)
        {
            try
            {
                var departamentos = GerDepartamento.SelRegistroGerDepartamento(filtro);
                // The object built from the filter is executed here, and that same object is what
                // Ok serializes, not a separate result.
                departamentos.execute();
                return Ok(departamentos);
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, erroRetorno.Value);
            }
        }
        #endregion
    }
}
