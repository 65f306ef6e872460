using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Price;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.PRIRALOR.Modulo;

namespace MelveLin.Controllers.Fabrica.PRIRALOR;

/// <summary>
/// Price data is fetched from PRIRALOR into a staging table, and the DELETE route below empties that
/// same table.
/// </summary>
[Route("Fabrica/PRIRALOR/[controller]")]
[ApiController]
public class PriceController : ControllerBase
{
    /// <summary>
    /// This GET writes to the staging table through the module, so repeated calls are not free of
    /// side effects.
    /// </summary>
    [AcceptVerbs("GET")]
    [ProducesResponseType(200, Type = typeof(PriceModelAPI))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("InformacoesRetailPricePRIRALOR")]
    public async Task<ActionResult<ResponseModel<PriceModelAPI>>> GetPriceDataFromPRIRALOR()
    {
        try
        {
            var retorno = await new PriceModulo().GetPriceDataFromPRIRALOR();
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    /// <summary>
    /// This clears the whole retail price staging table with no filter; run it before a new fetch,
    /// never between a fetch and its use.
    /// </summary>
    [AcceptVerbs("DELETE")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("LimparTabelaTemporaria")]
    /// <summary>
    /// Método responsável por limpar dados do BD antigo
    /// Apaga os dados da tabela => [_TAB_PRIRALOR_TEMP_DADOS_RETAIL_PRICE]
    /// </summary>
    public async Task<ActionResult<ResponseModel<string>>> LimparDadosTabelaRetailPrice()
    {
        try
        {
            var retorno = await new PriceModulo().LimparDadosTabelaRetailPrice();
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }
}
