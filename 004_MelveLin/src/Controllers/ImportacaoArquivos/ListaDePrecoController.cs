/*
 * Parses file content sent in the request into typed ListaDePreco or ListaDePrecoMaquinas rows
 * and, on the Atualiza routes, applies those rows. Every action first resolves request.Layout to a
 * LayoutArquivo, then passes that layout and request.ConteudoArquivo to the generic
 * ObterListaCadastro<T>. The ListaRegistros routes stop there and return the parsed rows. The
 * Atualiza routes hand the rows to ImportacaoListaPrecosModulo and return its result. Errors from
 * any step are mapped by ExceptionManager into a status code and body.
 */
using MelveLin.DTO.Models.ImportacaoArquivo;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.ImportacaoArquivos;
using MelveLin.Utils.ImportacaoArquivos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.ImportacaoArquivos
{
    /// <summary>
    /// No action marks its parameter [FromBody]. [ApiController] infers the body as the source for
    /// the complex ImportarArquivoRequest type.
    /// </summary>
    [Route("ImportacaoArquivos/ListaDePrecos")]
    [ApiController]
    public class ListaDePrecoController : ControllerBase
    {
        /// <summary>
        /// Resolves layouts and parses file content. All four actions use it.
        /// </summary>
        private readonly ImportacaoArquivoModulo importacaoArquivoModulo = new();

        /// <summary>
        /// Only the two Atualiza actions use this, after parsing has finished.
        /// </summary>
        private readonly ImportacaoListaPrecosModulo importacaoListaPrecos = new();
        private const string rota = "ImportacaoArquivos/ListaDePrecos";

        [HttpPost]
        [Route("ListaRegistros")]
        [ProducesResponseType(typeof(List<ListaDePreco>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ListaDePreco>> ObterLista(ImportarArquivoRequest request)
        {
            try
            {
                // The layout must be resolved first because the parse call below reads the content
                // through it. If resolving fails, parsing never starts and control goes to the
                // catch.
                LayoutArquivo layoutArquivo = importacaoArquivoModulo.ObterLayout(request.Layout);

                // The third argument is false for ListaDePreco rows. The machines action passes
                // true.
                return Ok(importacaoArquivoModulo.ObterListaCadastro<ListaDePreco>(request.ConteudoArquivo, layoutArquivo, false));
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpPost]
        [Route("ListaRegistrosMaquinas")]
        [ProducesResponseType(typeof(List<ListaDePrecoMaquinas>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ListaDePrecoMaquinas>> ObterListaMaquinas(ImportarArquivoRequest request)
        {
            try
            {
                LayoutArquivo layoutArquivo = importacaoArquivoModulo.ObterLayout(request.Layout);

                // Same flow as ObterLista, but typed as ListaDePrecoMaquinas and with the third
                // argument set to true.
                return Ok(importacaoArquivoModulo.ObterListaCadastro<ListaDePrecoMaquinas>(request.ConteudoArquivo, layoutArquivo, true));
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpPut]
        [Route("AtualizaRegistros")]
        [ProducesResponseType(typeof(List<ListaDePreco>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ListaDePreco>> AtualizaRegistros(ImportarArquivoRequest request)
        {
            try
            {
                LayoutArquivo layoutArquivo = importacaoArquivoModulo.ObterLayout(request.Layout);

                // The whole file is parsed before any update starts, so a parse error means this
                // action calls no update at all.
                List<ListaDePreco> listaParaTratar = importacaoArquivoModulo.ObterListaCadastro<ListaDePreco>(request.ConteudoArquivo, layoutArquivo, false);

				// request.EmpresaRevenda is passed along with the rows. The machines variant sends
				// no such value.
				return Ok(importacaoListaPrecos.AtualizaRegistros(listaParaTratar, request.EmpresaRevenda));
			}
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpPut]
        [Route("AtualizaRegistrosMaquinas")]
        [ProducesResponseType(typeof(List<ListaDePrecoMaquinas>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ListaDePrecoMaquinas>> AtualizaRegistrosMaquinas(ImportarArquivoRequest request)
        {
            try
            {
                LayoutArquivo layoutArquivo = importacaoArquivoModulo.ObterLayout(request.Layout);

                List<ListaDePrecoMaquinas> listaParaTratar = importacaoArquivoModulo.ObterListaCadastro<ListaDePrecoMaquinas>(request.ConteudoArquivo, layoutArquivo, true);

				// Unlike AtualizaRegistros, only the parsed rows are passed, and
				// request.EmpresaRevenda is not used.
				return Ok(importacaoListaPrecos.AtualizaRegistrosMaquinas(listaParaTratar));
			}
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
    }
}
