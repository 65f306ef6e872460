using MelveLin.DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.PRIRALOR;

/// <summary>
/// Every action builds a new module per call, so no module state is shared between requests; each
/// failure is turned into a response by the shared exception manager.
/// </summary>
[Route("Fabrica/PRIRALOR/[controller]")]
[ApiController]
public class IntegracaoVeiModeloDmsController : ControllerBase
{
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(List<VeiModeloTemporaryModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("IntegracaoVeiModelo/CriaVeiModeloTemporario")]
    /// <summary>
    /// Método agrega responsabilidade de popular as informações de veículo temporário com as informações tratadas da origem PRIRALOR
    /// </summary>
    public async Task<ActionResult<ResponseModel<List<VeiModeloTemporaryModel>>>> CreateVeiModeloList()
    {
        try
        {
            // This only fills the temporary model staging table; running it twice without the
            // delete endpoint below may leave duplicate staged rows, depending on the module.
            var retorno = await new VeiModeloDmsModulo().CreateVeiModeloList();
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            // When the exception manager gives no status code the response falls back to 500,
            // matching the declared error response type.
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(List<VeiModeloDmsModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("IntegracaoVeiModelo/RealizaIntegracao")]
    /// <summary>
    /// Método busca informações em tabela DMS. Realiza tratamento de informações com princípios de integração entre dados da origem PRIRALOR e banco de dados
    /// </summary>
    public async Task<ActionResult<ResponseModel<List<VeiModeloDmsModel>>>> IntegrationWithVeiModeloDMS()
    {
        try
        {
            // The integration reads the staged model data, so it is meant to run after the
            // temporary list has been created.
            var retorno = await new VeiModeloDmsModulo().IntegrationWithVeiModeloDMS();
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    /// <summary>
    /// This is a DELETE with no filter: it clears the whole temporary model table, so calling it
    /// between creation and integration leaves nothing to integrate.
    /// </summary>
    [AcceptVerbs("DELETE")]
    [ProducesResponseType(200, Type = typeof(VeiModeloTemporaryModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("IntegracaoVeiModelo/DeletaPRIRALORVeiModeloTemporario")]
    /// <summary>
    /// Método responsável por limpar dados do BD antigo. Apaga os dados da tabela => _TAB_PRIRALOR_TEMP_VEI_MODELO;
    /// </summary>
    public async Task<ActionResult<ResponseModel<VeiModeloTemporaryModel>>> DeleteAllPRIRALORTemporaryVeiModeloData()
    {
        try
        {
            var retorno = await new VeiModeloDmsModulo().LimparDadosTabelaVeiModeloTemporaryPRIRALOR();
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }
}
