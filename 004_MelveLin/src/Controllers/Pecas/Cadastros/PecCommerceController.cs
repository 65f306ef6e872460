/*
 * Connects parts data to e-commerce: it updates integration data, runs a paged price and stock
 * search and emits a nota fiscal for e-commerce. Each action hands its body to one of two modules
 * held in readonly fields and returns the result with 200. On any exception ExceptionManager
 * builds an error model whose status code is used when present, with 500 in its place otherwise,
 * and whose Value becomes the reply body.
 */
using MelveLin.Application.Ecommerce;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros;

[Route("Pecas/Cadastro/PecCommerce")]
[ApiController]
public class PecCommerceController : ControllerBase
{
    private readonly PecasEcommerceModulo pecasEcommerce = new PecasEcommerceModulo();
    /// <summary>
    /// Only the price and stock search uses this module; the other two actions go through
    /// pecasEcommerce.
    /// </summary>
    private readonly EstoqueEcommerceModulo estoqueEcommerceService = new EstoqueEcommerceModulo();

    [HttpPut]
    [Route("AtualizaIntegracaoEcommerce")]
    [ProducesResponseType(typeof(ActionResult), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult AtualizaIntegracaoEcommerce([FromBody] AtualizaIntegracaoEcommerceRequest request)
    {
        try
        {
            var response = pecasEcommerce.AtualizaIntegracaoEcommerce(request);

            return Ok(response);
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            // GetValueOrDefault yields 500 when the error model carries no status, matching the
            // declared error response; an error model that does carry a status can produce any
            // other code.
            return StatusCode(
                mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value
            );
        }
    }

    [HttpPost]
    [Route("BuscaPrecoEstoque")]
    [ProducesResponseType(typeof(SQLPaginacaoResultado<BuscaPrecoEstoqueResponse>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<SQLPaginacaoResultado<BuscaPrecoEstoqueResponse>> BuscaPrecoEstoque([FromBody] SQLPaginacaoRequest<BuscaPrecoEstoqueFiltro, BuscaPrecoEstoqueRequest> request)
    {
        try
        {
            var response = estoqueEcommerceService.BuscaEstoquePreco(request);
            return Ok(response);
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(
                mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value
            );
        }
    }

    /// <summary>
    /// Both PUT and POST reach this same action, so either verb has the same effect.
    /// </summary>
    [HttpPut, HttpPost]
    [Route("EmiteNotaFiscalEcommerce")]
    [ProducesResponseType(typeof(ActionResult), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult EmiteNotaFiscalEcommerce([FromBody] ContatoIntegracaoEcommerceRequest request)
    {
        try
        {
            var response = pecasEcommerce.EmiteNotaFiscalEcommerce(request);

            return Ok(response);
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(
                mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value
            );
        }
    }
}
