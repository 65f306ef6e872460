using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.PRIRALOR;

/// <summary>
/// Lead routes are mixed: some carry the "Leads/" prefix and two do not, so client paths must match
/// each route exactly.
/// </summary>
[Route("Fabrica/PRIRALOR/[controller]")]
[ApiController]
public class LeadsController : ControllerBase
{
    /// <summary>
    /// This GET takes no input and only lists the stored domain codes; the declared 200 type
    /// differs from the string return type.
    /// </summary>
    [AcceptVerbs("GET")]
    [ProducesResponseType(200, Type = typeof(ReferenciaOrigemLeadModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("Leads/ListagemReferenciaOrigemTrafego")]
    /// <summary>
    /// Método para selecionar os códigos presentes na coluna => VALOR da tabela => CAC_DOMINIO;
    /// </summary>
    public ActionResult<string> ListagemReferenciaOrigemTrafego()
    {
        try
        {
            var dataListagemTrafego = new LeadsModulo();
            return Ok(dataListagemTrafego.ListagemReferenciaOrigemTrafego());
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    /// <summary>
    /// The two integers arrive as query or form values; a missing value binds to zero rather than
    /// failing, so a zero pair may be stored.
    /// </summary>
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("Leads/AdicionaReferenciaOrigemTrafego")]
    /// <summary>
    /// Método responsável por associar pares de dados entre código de origem de origem e código de origem Dms
    /// </summary>
    public ActionResult<string> AdicionaReferenciaLeadSource(int leadSource, int referencia)
    {
        try
        {
            var referenceSourceOrigin = new LeadsModulo();
            return Ok(referenceSourceOrigin.AdicionaReferenciaLeadSource(leadSource, referencia));
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    /// <summary>
    /// This lookup is exposed as POST although it only reads; callers must use POST or the route
    /// will not match.
    /// </summary>
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(int))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("SelecionaReferenciaLeadSource")]
    /// <summary>
    /// Método para buscar o parâmetro listado que foi associado á origem de origem.
    /// </summary>
    public ActionResult<int> GetReferenciaLeadSource(int param)
    {
        try
        {
            var selecionarReferenciaOrigemTrafego = new LeadsModulo();
            return Ok(selecionarReferenciaOrigemTrafego.GetReferenciaLeadSource(param));
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    [AcceptVerbs("GET")]
    [ProducesResponseType(200, Type = typeof(ReferenciaOrigemLeadModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("Leads/ListagemReferenciaSource")]
    /// <summary>
    /// Método para selecionar os códigos presentes na coluna => VALOR da tabela => CAC_DOMINIO;
    /// </summary>
    public ActionResult<string> ListagemReferenciaSource()
    {
        try
        {
            var dataListagemFamily = new LeadsModulo();
            return Ok(dataListagemFamily.ListagemReferenciaSource());
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    /// <summary>
    /// The declared 200 type names a contact model while the action returns a response of lead API
    /// models.
    /// </summary>
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(List<CacContatoDmsModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("Leads/ObterInformacoesLeadsPRIRALOR")]
    public async Task<ActionResult<ResponseModel<List<ObtainLeadsModelApi>>>> GetLeadsInformationFromPRIRALOR(TimeIntervalModel? interval)
    {
        try
        {
            var retorno = await new LeadsModulo().GetLeadsInformationFromPRIRALOR(interval);
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }
    
    /// <summary>
    /// This is the PRIRALOR source counterpart of the lead source pairing above, stored separately from
    /// it.
    /// </summary>
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("AdicionaReferenciaSource")]
    /// <summary>
    /// Método responsável por associar pares de dados entre código de origem de origem e código de origem Dms
    /// </summary>
    public ActionResult<string> AdicionaReferenciaSource(int priralorSource, int referencia)
    {
        try
        {
            var referenceSourceOrigin = new LeadsModulo();
            return Ok(referenceSourceOrigin.AdicionaReferenciaSource(priralorSource, referencia));
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }

    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(int))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("SelecionaReferenciaSource")]
    /// <summary>
    /// Método para buscar o parâmetro listado que foi associado á origem de origem.
    /// </summary>
    public ActionResult<int> GetReferenciaPriralorSource(int param)
    {
        try
        {
            var selecionarReferenciaSource = new LeadsModulo();
            return Ok(selecionarReferenciaSource.GetReferenciaPriralorSource(param));
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }
    
    /// <summary>
    /// Only leads with PENDING status are sent, so rows already sent are skipped unless their
    /// status is set back.
    /// </summary>
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(List<ReturnLeadNoModelApi>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [Route("Leads/EnviaInformacoesLead")]
    /// <summary>
    /// Método para buscar informações de leads na tabela CRM_LEAD_API com status PENDING e enviar para a PRIRALOR
    /// </summary>
    public async Task<ActionResult<ResponseModel<List<ReturnLeadNoModelApi>>>> SendLeadReportData()
    {
        try
        {
            var retorno = await new LeadsModulo().SendLeadReportData();
            return Ok(retorno);
        }
        catch (Exception exc)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
            return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
        }
    }
}
