/*
 * Exposes the parts purchase-order screens as HTTP endpoints under Pecas/OrdensDeCompra, covering
 * order headers, the parts on each order, PDF emission, and lookups of quotations, contacts and
 * next numbers. Each action hands its arguments to a module object and wraps the result in a 200
 * response. The two module fields are reused across actions, while the quotation, quotation item,
 * quotation supplier and contact modules are created fresh inside the action that needs them.
 * Every action catches any exception and turns it into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro, with 500 when no status comes back. Inclusion of an
 * order is the one action that rewrites the incoming model before saving it.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Cotacao;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque
{
    /// <summary>
    /// With [ApiController], complex parameters such as the request models are bound from the JSON
    /// body, and simple ones are bound from the route template when named there. An invalid model
    /// is answered with 400 before the action body runs.
    /// </summary>
    [Route("Pecas/OrdensDeCompra")]
    [ApiController]
    public class PecOrdensDeCompraController : ControllerBase
    {
        /// <summary>
        /// Built with new, not injected, so each controller instance gets its own modules. ASP.NET
        /// Core creates a controller per request by default, so these modules live for a single
        /// request.
        /// </summary>
        private PecOrdemCompraModulo _pecOrdemCompraModulo = new PecOrdemCompraModulo();
        private PecPecaOrdemCompraModulo _pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo();

        #region Métodos / Funções REST
        /// <summary>
        /// Uses POST even though it only reads data, so the filter object can travel in the body.
        /// It always passes false as the module's second argument.
        /// </summary>
        [HttpPost("ConsultaOrdemDeCompra")]
        [ProducesResponseType(typeof(EmitirOrdensCompraResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<EmitirOrdensCompraResponse> ConsultaOrdemDeCompra(ConsultaOrdensCompraRequest request)
        {
            try
            {
                return Ok(_pecOrdemCompraModulo.ConsultaOrdemDeCompra(request, false));
            }
            catch (System.Exception ex)
            {
                // Central error path repeated in every action: the exception is translated into a
                // message whose StatusCode may be null, in which case 500 is used, and whose Value
                // becomes the response body.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpPost("GeraEmissaoOrdemCompra")]
        [ProducesResponseType(typeof(byte[]), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<byte[]> GeraEmissaoOrdemCompra(ConsultaOrdensCompraRequest request)
        {
            try
            {
                // The module returns the finished PDF as raw bytes; this action only adds headers
                // and wraps them.
                byte[] buffer = _pecOrdemCompraModulo.GeraEmissaoOrdemCompra(request);
                // The name is stamped with the server's local clock using _ddMMyyHHmmss: two-digit
                // day, month and year, then 24-hour time to the second. Two emissions in the same
                // second therefore get the same file name.
                ContentDisposition cd = new ContentDisposition
                {
                    FileName = "EmissaoOrdemDeCompra" + System.DateTime.Now.ToString("_ddMMyyHHmmss") + ".pdf",
                    Inline = true,
                };

                // Headers.Add on the header dictionary throws if the key already exists.
                // File(buffer, contentType) is called without a download name, so it does not
                // write Content-Disposition itself and the two do not collide. Inline = true makes
                // browsers display the PDF instead of saving it.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // Tells the browser to honour the declared application/pdf type and not to guess
                // the content type from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(buffer, "application/pdf");


            }
            catch (System.Exception ex)
            {
                // The 412 listed in the attributes can only arise here, from the status returned
                // by the error mapping, because the try block itself never sets a status.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpPost("IncluirOrdemCompra")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> IncluirOrdemCompra(PecOrdemCompraModel ordemCompra)
        {
            try
            {
                // Whatever the client sent for origin, type, situation, quotation, suggestion and
                // demand is overwritten. A new order from this endpoint always starts with these
                // fixed codes and with no link to a quotation or suggestion.
                ordemCompra.Origem = 'B';
                ordemCompra.Tipo = 'N';
                ordemCompra.Situacao = 'N';
                ordemCompra.Cotacao = null;
                ordemCompra.ToySugestao = null;
                ordemCompra.DemandaCriada = null;
                // .Date drops the time part, so the order date is midnight of the current day on
                // the server's local clock, not the client's.
                ordemCompra.DtaOrdemCompra = System.DateTime.Now.Date;

                // Saving happens only after the fields above are forced, so the module never sees
                // the client's values for them.
                _pecOrdemCompraModulo.GravarPecOrdemCompra(ordemCompra);
                return Ok("Ordem de Compra incluída com sucesso.");

            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpPost("AlterarOrdemCompra")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult AlterarOrdemCompra(PecOrdemCompraModel ordemCompra)
        {
            try
            {
                // Unlike inclusion, the model goes to the module untouched; any rules about which
                // fields may change are applied there, not here.
                _pecOrdemCompraModulo.AlterarPecOrdemCompra(ordemCompra);

                return Ok("Ordem de Compra alterada com sucesso.");

            }
            catch (System.Exception ex)
            {
                // Any rejection of the change by the module comes back through this mapping, which
                // is the only source of the documented 412.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpPost("IncluirPecaOrdemCompra")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> IncluirPecaOrdemCompra(PecPecaOrdemCompraModel pecaOrdemCompra)
        {
            try
            {
                // The part model is passed through as received, with no defaults applied, in
                // contrast to order inclusion.
                _pecPecaOrdemCompraModulo.GravarPecPecaOrdemCompra(pecaOrdemCompra);
                return Ok("Peça incluida na Ordem de Compra com sucesso.");

            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpGet("InicializaTelaManutencaoOrdemCompra/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InicializaTelaManutencaoOrdemCompraModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<InicializaTelaManutencaoOrdemCompraModel> InicializaTelaManutencaoOrdemCompra(int empresa, int revenda)
        {
            try
            {
                // Returns in one call the model the maintenance screen needs for the given empresa
                // and revenda.
                return Ok(_pecOrdemCompraModulo.InicializaTelaManutencaoOrdemCompra(empresa, revenda));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpPost("AlterarPecaOrdemCompra")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> AlterarPecaOrdemCompra(PecPecaOrdemCompraModel pecaOrdemCompra)
        {
            try
            {
                // Updates an existing part line; the line to update is identified by the keys
                // inside the body model.
                _pecPecaOrdemCompraModulo.AtualizaPecPecaOrdemCompra(pecaOrdemCompra);
                return Ok("Peça da Ordem de Compra alterada com sucesso.");
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpPost("SelRegistroPecCotacao")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroPecCotacao(SelRegistroPecCotacaoModel pFiltro)
        {
            try
            {
                // Created per call rather than kept as a field. The result is returned without Ok;
                // ActionResult<T> converts it implicitly, which also yields a 200 with the object
                // as body.
                var modulo = new PecCotacaoModulo();
                return modulo.SelRegistroPecCotacao(pFiltro);
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpGet("ObterProximoNumero/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(int), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<int> ObterProximoNumero(int empresa, int revenda)
        {
            try
            {
                // The number is produced by the module for the given empresa and revenda and only
                // returned here; nothing in this action records it as used.
                return Ok(_pecOrdemCompraModulo.ObterProximoNumero(empresa, revenda));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpGet("ObterOrdemDeCompra/{empresa}/{revenda}/{ordemCompra}")]
        [ProducesResponseType(typeof(PecOrdemCompraModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<PecOrdemCompraModel> ObterOrdemDeCompra(int empresa, int revenda, int ordemCompra)
        {
            try
            {
                // Fetches the order header by its three-part key empresa, revenda, ordemCompra;
                // the parts of the order come from ListarPecasOrdemDeCompra instead.
                return Ok(_pecOrdemCompraModulo.ObterPecOrdemCompra(empresa, revenda, ordemCompra));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpGet("ObterDadosBasicoContato/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(DadosBasicoContatoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<DadosBasicoContatoModel> ObterDadosBasicoContato(int empresa, int revenda, int contato)
        {
            try
            {
                // Contact data comes from the CRM contact module, created for this call only.
                return Ok(new CacContatoModulo().ObterDadosBasicoContato(empresa, revenda, contato));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpGet("ListarPecasOrdemDeCompra/{empresa}/{revenda}/{ordemCompra}")]
        [ProducesResponseType(typeof(List<PecPecaOrdemCompraModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<PecPecaOrdemCompraModel>> ListarPecasOrdemDeCompra(int empresa, int revenda, int ordemCompra)
        {
            try
            {
                // Lists every part line of one order, keyed the same way as ObterOrdemDeCompra.
                return Ok(_pecPecaOrdemCompraModulo.ListarPecasOrdemDeCompra(empresa, revenda, ordemCompra));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpGet("ObterPecaOrdemCompra/{empresa}/{revenda}/{ordemCompra}/{itemEstoque}")]
        [ProducesResponseType(typeof(PecPecaOrdemCompraModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<PecPecaOrdemCompraModel> ObterPecaOrdemCompra(int empresa, int revenda, int ordemCompra, int itemEstoque)
        {
            try
            {
                // A single part line is addressed by the order key plus itemEstoque, four route
                // values in all.
                return Ok(_pecPecaOrdemCompraModulo.ObterDadosPecaOrdemCompra(empresa, revenda, ordemCompra, itemEstoque));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        /// <summary>
        /// cotacao and statusComlink are not in the route template, so they are read from the query
        /// string. If they are missing, cotacao arrives as null and statusComlink as null or empty,
        /// and both are passed to the module as they are.
        /// </summary>
        [HttpGet("VerificacaoComlimk")]
        [ProducesResponseType(typeof(ControleTelaOrdemCompra), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ControleTelaOrdemCompra> VerificacaoComlimk(int? cotacao, string statusComlink)
        {
            try
            {
                // The returned ControleTelaOrdemCompra is serialized as is.
                return Ok(_pecOrdemCompraModulo.VerificacaoComlimk(cotacao, statusComlink));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        /// <summary>
        /// empresa and revenda come from the route, while toySugestao and demandaCriada are
        /// optional query values that arrive as null when absent.
        /// </summary>
        [HttpGet("ValidaSugestaoDemandaCriadaSelrozo/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<bool> ValidaSugestaoDemandaCriadaSelrozo(int empresa, int revenda, int? toySugestao, char? demandaCriada)
        {
            try
            {
                // The boolean answer is wrapped in Ok; a failed check in the module can reach the
                // client either as false or, through an exception, as the mapped status.
                return Ok(_pecOrdemCompraModulo.ValidaSugestaoDemandaCriadaSelrozo(empresa, revenda, toySugestao, demandaCriada));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        /// <summary>
        /// The capitalised route tokens match the capitalised parameter names; route matching
        /// ignores case in any event.
        /// </summary>
        [HttpGet("ListaCotacaoItem/{Empresa}/{Revenda}/{Cotacao}")]
        [ProducesResponseType(typeof(List<PecCotacaoItemModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<PecCotacaoItemModel>> ListaCotacaoItem(int Empresa, int Revenda, int Cotacao)
        {
            try
            {
                // Quotation items come from a quotation-item module created here, keyed by
                // empresa, revenda and quotation number.
                return Ok(new PecCotacaoItemModulo().ObterListaPecCotacaoItem(Empresa, Revenda, Cotacao));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        [HttpGet("ListaCotacaoFornecedores/{empresa}/{revenda}/{cotacao}")]
        [ProducesResponseType(typeof(List<PecCotacaoFornecedorListaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<PecCotacaoFornecedorListaModel>> ListaCotacaoFornecedores(int empresa, int revenda, int cotacao)
        {
            try
            {
                // Suppliers of the quotation come from their own module, built for this call only
                // and keyed the same way as ListaCotacaoItem.
                return Ok(new PecCotacaoFornecedorModulo().ObterListaPecCotacaoFornecedor(empresa, revenda, cotacao));
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        /// <summary>
        /// situacao is a char taken from a route segment; a segment longer than one character
        /// cannot convert, so binding fails and [ApiController] answers 400 before the action runs.
        /// </summary>
        [HttpDelete("ExcluirOrdemDeCompra/{empresa}/{revenda}/{ordemCompra}/{situacao}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluirOrdemDeCompra(int empresa, int revenda, int ordemCompra, char situacao)
        {
            try
            {
                // The client-supplied situacao goes to the module together with the order key.
                _pecOrdemCompraModulo.ExcluirOrdemCompra(empresa, revenda, ordemCompra, situacao);
                return Ok("Ordem de Compra excluída com sucesso.");
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        /// <summary>
        /// Route values are positional: the order key, then situacao, then the itemEstoque that
        /// picks the line to delete.
        /// </summary>
        [HttpDelete("ExcluirPecaOrdemDeCompra/{empresa}/{revenda}/{ordemCompra}/{situacao}/{itemEstoque}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluirPecaOrdemDeCompra(int empresa, int revenda, int ordemCompra, char situacao, int itemEstoque)
        {
            try
            {
                // Argument order here matches the route order, with situacao placed before
                // itemEstoque.
                _pecPecaOrdemCompraModulo.ExcluiPecPecaOrdemCompra(empresa, revenda, ordemCompra, situacao, itemEstoque);
                return Ok("Peça da Ordem de Compra excluída com sucesso.");
            }
            catch (System.Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? StatusCodes.Status500InternalServerError, msg.Value);
            }
        }

        #endregion Métodos REST
    }
}
