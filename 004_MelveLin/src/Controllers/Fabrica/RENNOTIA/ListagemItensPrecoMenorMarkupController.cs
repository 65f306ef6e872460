/*
 * Backs a report of items priced below markup. It offers a store lookup for the filter, a POST
 * search that hands the request model to a module and returns its result, and a POST print that
 * turns the request into PDF bytes. Each action builds its own module, so nothing is shared
 * between calls. Exceptions go to the class-level DefaultExceptionHandler.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo.Pecas;
using MelveLin.Filters;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [Route("Fabrica/RENNOTIA/Pecas/ListagemItensPrecoMenorMarkup")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class ListagemItensPrecoMenorMarkupController : ControllerBase
    {
        [HttpGet("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda([FromQuery] RequestSelRegistroRevendaModel model) => Ok(new GerRevendaModulo().SelRegistroRevendaSimplificado(new DTO.Models.Geral.SelRegistroRevendaSimplificadoModel { Selecionados = model.Selecionados }, false));

        [HttpPost("Pesquisar")]
        [ProducesResponseType(200, Type = typeof(ActionResult<ResponsePesquisarModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponsePesquisarModel> Pesquisar(RequestPesquisarModel model) => Ok(new RennotiaListagemItensPrecoMenorMarkupModulo().Pesquisar(model));

        [HttpPost("Imprimir")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public IActionResult Imprimir(RequestImprimirModel model)
        {
            var content = new RelatorioRennotiaItensPrecoMenorMarkupModulo().GerarRelatorio(model);
            // Inline marks the PDF for display in the browser rather than download. ToString
            // renders the header value with this fixed file name.
            var cd = new ContentDisposition
            {
                FileName = $"RelatorioItensPrecoMenorMarkup.pdf",
                Inline = true
            };

            Response.Headers.Add("Content-Disposition", cd.ToString());
            // MediaTypeNames.Application.Pdf sets the response type to application/pdf for the
            // bytes produced by GerarRelatorio.
            return File(content, MediaTypeNames.Application.Pdf);
        }
    }
}
