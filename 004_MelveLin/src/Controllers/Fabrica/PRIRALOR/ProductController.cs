/*
 * Serves two PRIRALOR product routes: a GET that returns the product data produced by
 * ProductModulo, and a DELETE that runs its temporary-table cleanup. Each action builds a new
 * ProductModulo per request and the controller keeps no state, so nothing here enforces an order
 * between the two calls. Any exception is handed to ExceptionManager, whose status code and body
 * become the response.
 */
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Product;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.PRIRALOR;

/// <summary>
/// The [controller] token becomes "Product", so the GET resolves to
/// Fabrica/PRIRALOR/Product/InformacoesProductPRIRALOR.
/// </summary>
[Route("Fabrica/PRIRALOR/[controller]")]
[ApiController]
public class ProductController : ControllerBase
{
    [AcceptVerbs("GET")]
    [ProducesResponseType(200, Type = typeof(List<ProductModelApi>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("InformacoesProductPRIRALOR")]
    [HttpGet]
    /// <summary>
    /// Método responsável por realizar a listagem das informações ProductPRIRALOR
    /// </summary>
    public async Task<ActionResult<ResponseModel<List<ProductModelApi>>>> GetProductDataFromPRIRALOR()
    {
        try
        {
            var retorno = await new ProductModulo().GetProductDataFromPRIRALOR();
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            // When the manager gives no status code, the response falls back to 500, with its
            // Value as the body.
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    [AcceptVerbs("DELETE")]
    [ProducesResponseType(200, Type = typeof(ProductModelApi))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("LimparTabelaTemporaria")]
    /// <summary>
    /// Método responsável por limpar dados do BD antigo
    /// Apaga os dados da tabela =>_TAB_PRIRALOR_TEMP_PRODUTO e _TAB_PRIRALOR_TEMP_VEICULO
    /// </summary>
    public async Task<ActionResult<ResponseModel<ProductModelApi>>> LimparDadosTabelaTemporariaProductModelo()
    {
        try
        {
            var retorno = await new ProductModulo().LimparDadosTabelaTemporariaProductModelo();
            // The module's result is sent unchanged inside a 200 response.
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }
}
