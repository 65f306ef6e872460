/*
 * Exposes HTTP endpoints under the PedidoDeItens prefix for reorganizing parts orders and
 * producing their print output. Reorganization goes to an application-layer item module, and the
 * three printing actions go to an order module. One printing action sends the generated bytes back
 * as a PDF. Each action wraps its module call in a try block and converts any exception through
 * ExceptionManager.RetornaMensagemDeErro, with the status defaulting to 500.
 */
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using System;
using System.Net.Mime;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque
{
    [Route("Pecas/GerenciamentoDeEstoque/PedidoDeItens")]
    [ApiController]
    public class PedidoDeItensController : ControllerBase
    {
        private PecItemPedidoAplicationModulo _pecPedidoItensModulo = new PecItemPedidoAplicationModulo();

        private PecPedidoModulo _pecPedidoModulo = new PecPedidoModulo();

        [HttpPost, Route("ReorganizacaoPedidos")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ReorganizacaoPedidos(PecReorganizacaoPedidosRequest request)
        {
            try
            {
                // The string produced by the module is returned unchanged as the body of the 200
                // response.
                return Ok(_pecPedidoItensModulo.ReorganizacaoPedidos(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost, Route("GerarImpressaoPedidoPeca")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> GerarImpressaoPedidoPeca(ImpressaoPedidoPecaModel model)
        {
            try
            {
                // The module's byte array becomes the file body as is; nothing here checks that it
                // really holds a PDF.
                var result = _pecPedidoModulo.GerarImpressaoPedidoPeca(model);
                // Inline = true makes the header read inline instead of attachment, giving
                // "inline; filename=ImpressaoPedidoPec.pdf", so a browser can display the PDF
                // rather than force a download.
                var cd = new ContentDisposition
                {
                    FileName = "ImpressaoPedidoPec.pdf",
                    Inline = true,
                };
                // This header is added by hand because File below is called without a download
                // name and so sets no Content-Disposition of its own.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells the browser to keep the declared application/pdf type instead of
                // guessing a type from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                return File(result, "application/pdf");
            }
            catch (Exception ex)
            {
                // Exceptions raised while building the headers or the file also land here and
                // produce the same error response as a module failure.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost, Route("ImpressaoPedidoPeca")]
        [ProducesResponseType(200, Type = typeof(ResultadoImpressaoPedidoPecaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResultadoImpressaoPedidoPecaModel> ImpressaoPedidoPeca(ImpressaoPedidoPecaModel model)
        {
            try
            {
                // Unlike GerarImpressaoPedidoPeca, this action returns the module's result model
                // as a serialized object rather than as a file.
                return Ok(_pecPedidoModulo.ImpressaoPedidoPeca(model));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda come from path segments. For example, GET
        /// …/ImpressaoPedidoPecaRetornaDadosIniciais/1/3 binds Empresa to 1 and Revenda to 3.
        /// </summary>
        [HttpGet, Route("ImpressaoPedidoPecaRetornaDadosIniciais/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ImpressaoPedidoPecaRetornaDadosIniciaisModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImpressaoPedidoPecaRetornaDadosIniciaisModel> ImpressaoPedidoPecaRetornaDadosIniciais(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_pecPedidoModulo.RetornaDadosIniciaisImpressaoPedido(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
