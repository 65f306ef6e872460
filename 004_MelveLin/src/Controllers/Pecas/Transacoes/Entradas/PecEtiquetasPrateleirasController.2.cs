/*
 * Builds shelf-location labels for a group, either as a model the client can preview or as a PDF
 * file. Both actions use one PecEtiquetasPrateleiraModulo field and take the same request plus an
 * etiquetaPorItem flag from the route. Both catch every exception and return the status and body
 * from ExceptionManager.RetornaMensagemDeErro, with 500 as the fallback.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Transacoes.Entradas
{
    public partial class PecEtiquetasPrateleirasController
    {
        /// <summary>
        /// With default controller activation, each request gets a new controller and so a new
        /// module. The readonly modifier only stops the field from being reassigned.
        /// </summary>
        readonly PecEtiquetasPrateleiraModulo moduloPrateleira = new PecEtiquetasPrateleiraModulo();

        /// <summary>
        /// Visualiza grupo de locação para impressão de etiquetas
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Retorna uma lista de visualizar retorno etiqueta</returns>
        [HttpPost("VisualizarGrupoLocacao/{etiquetaPorItem}")]
        [ProducesResponseType(typeof(VisualizarRetornoEtiqueta), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VisualizarRetornoEtiqueta> VisualizarGrupoLocacao(VisualizarRequest request, bool etiquetaPorItem)
        {
            try
            {
                return Ok(moduloPrateleira.VisualizarGrupoLocacao(request, etiquetaPorItem));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Visualiza grupo de locação para impressão de etiquetas
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Retorna as etiquetas em um arquivo PDF</returns>
        [HttpPost("VisualizarGrupoLocacaoPDF/{etiquetaPorItem}")]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult VisualizarGrupoLocacaoPDF(VisualizarRequest request, bool etiquetaPorItem)
        {
            try
            {
                // File sends the bytes as a download always named Relatorio.pdf, whichever group
                // was requested.
                return File(moduloPrateleira.VisualizarGrupoLocacaoPDF(request, etiquetaPorItem), "application/pdf", "Relatorio.pdf");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
