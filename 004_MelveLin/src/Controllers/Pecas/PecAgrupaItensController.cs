/*
 * An ASP.NET Core API controller that serves item groupings, integrated groups, item flags and
 * tags, and e-commerce group integrations under one route prefix. Each action hands its bound
 * request to a method on a module object and returns the result with 200. The modules are either
 * held in fields or created inside the action. Most actions catch any exception and return the
 * status code and value produced by ExceptionManager.RetornaMensagemDeErro, with 500 when no code
 * is given. The three SelRegistro actions have no such handler, so their exceptions go to the
 * framework's pipeline instead.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas;

/// <summary>
/// Attribute arguments must be compile-time constants, which is why the prefix is a const. Each
/// action's route is appended to it, so a GET to Pecas/Cadastros/PecAgrupaItens/Lista/1/2 reaches
/// GetPecAgrupaItens with Empresa = 1 and Revenda = 2.
/// </summary>
[Route(rota)]

[ApiController]
public class PecAgrupaItensController : ControllerBase
{
    /// <summary>
    /// Kept as a const because the class-level Route attribute reads it.
    /// </summary>
    private const string rota = "Pecas/Cadastros/PecAgrupaItens";

    /// <summary>
    /// Serves the grouping list, create, update and delete endpoints, plus the integration name
    /// lookup and the e-commerce group save, fetch and delete endpoints.
    /// </summary>
    private readonly PecAgrupaItensModulo modulo = new();

    /// <summary>
    /// Handles every endpoint whose route ends in GruposIntegrados.
    /// </summary>
    private readonly PecGruposIntegradosModulo moduloGruposIntegrados = new PecGruposIntegradosModulo();

    /// <summary>
    /// These fields, unlike the two above, are not readonly. Like them, they are built when the
    /// controller instance is constructed, which ASP.NET Core does per request by default, so
    /// nothing in them is shared between requests.
    /// </summary>
    private PecTagItemRevendaModulo pecTagItemRevendaModulo = new PecTagItemRevendaModulo();
    private PecFlagsItemRevendaModulo pecFlagsItemRevendaModulo = new PecFlagsItemRevendaModulo();
    private PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();

    /// <summary>
    /// Empresa and Revenda come from the path as ints. A non-numeric segment fails binding and
    /// returns a 400 under [ApiController].
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("Lista/{Empresa}/{Revenda}")]
    [ProducesResponseType(typeof(List<PecAgrupaItensModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<PecAgrupaItensModel>> GetPecAgrupaItens(int Empresa, int Revenda)
    {
        // The module's list is returned as-is, so an empty list is a 200 with an empty JSON array,
        // not an error.
        try
        {
            return Ok(modulo.GetPecAgrupaItens(Empresa, Revenda));
        }
        catch (Exception e)
        {
            // Every failure, whatever its type, goes through the shared error mapper, which
            // decides both the status code and the body. The 412 and 500 response types declared
            // above describe what that mapper can return.
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            // If the mapper sets no status code, 500 is used; a result with StatusCode 412 and a
            // message string becomes a 412 carrying that string.
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }


    /// <summary>
    /// A query exposed as POST so that its filter can travel in the request body rather than in the
    /// path.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("ListaGruposIntegrados")]
    [ProducesResponseType(typeof(List<PecGruposIntegradosModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<PecGruposIntegradosModel>> GetPecGruposIntegrados(BuscaPecGruposIntegradosRequestModel model)
    {
        try
        {
            return Ok(moduloGruposIntegrados.GetPecGruposIntegrados(model));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    
    [AcceptVerbs("POST")]
    [Route("ListaAgrupaItem")]
    [ProducesResponseType(typeof(List<PecAgrupaItensModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<PecAgrupaItensModel>> GetPecItemRevenda(ListaAgrupaItemRequestModel model)
    {
        try
        {
            // The grouping data comes from the item module, not from modulo, and its second
            // argument is passed as null.
            return Ok(pecItemRevendaModulo.ObtemDadosAgrupaItem(model, null));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    /// <summary>
    /// Create, update and delete all use POST and return whatever string the module produces as the
    /// 200 body.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("CriaRegistro")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> PostPecAgrupaItens(PecAgrupaItensModel Registro)
    {
        try
        {
            return Ok(modulo.PostPecAgrupaItens(Registro));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    /// <summary>
    /// Creation of integrated groups goes to the integrated-groups module, not to the grouping
    /// module used by CriaRegistro.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("CriaRegistroGruposIntegrados")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> PostPecGruposIntegrados(CriaRegistroPecGruposIntegradosRequestModel model)
    {
        try
        {
            return Ok(moduloGruposIntegrados.PostPecAgrupaItensGruposIntegrados(model));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    /// <summary>
    /// Updates are sent as POST to AlteraRegistro, not as PUT, even though the method name begins
    /// with Put.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("AlteraRegistro")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> PutPecAgrupaItens(PecAgrupaItensModel model)
    {
        try
        {
            return Ok(modulo.PutPecAgrupaItens(model));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("AlteraRegistroGruposIntegrados")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> PutPecGruposIntegrados(AlteraPecGruposIntegradosRequestModel model)
    {
        try
        {
            return Ok(moduloGruposIntegrados.PutPecGruposIntegrados(model));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    /// <summary>
    /// The try block can only return 200, so the 208 confirmation response declared here can only
    /// arrive through the catch path, when the error mapper returns status 208 with a confirmation
    /// model as its value.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("DeletaRegistro")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> DeletePecAgrupaItens(DeletePecAgrupaItensRequestModel model)
    {
        try
        {
            return Ok(modulo.DeletePecAgrupaItens(model));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    /// <summary>
    /// Same shape as DeletaRegistro, including the possible 208 coming from the error mapper, but
    /// it goes to the integrated-groups module.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("DeletaRegistroGruposIntegrados")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> DeletePecAgrupaItensGruposIntegrado(DeletePecGruposIntegradosRequestModel model)
    {
        try
        {
            return Ok(moduloGruposIntegrados.DeletePecAgrupaItensGruposIntegrados(model));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }


    /// <summary>
    /// The body is bound straight into a module instance, which is passed as the filter to a
    /// freshly created module together with true. There is no try/catch and no declared response
    /// types, so any exception is handled by the framework rather than by ExceptionManager.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("SelRegistroFlagAgrupaItens")]
    public SelRegistro SelRegistroFlagItem(PecFlagItemEstoqueModulo pFiltro)
    {
        // The SelRegistro value is returned directly and serialized with status 200.
        return new PecFlagItemEstoqueModulo().SelRegistroFlagItem(pFiltro, true);
    }

    /// <summary>
    /// Same pattern as SelRegistroFlagItem, applied to the tag module.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("SelRegistroTagAgrupaItens")]
    public SelRegistro SelRegistroTagItem(PecTagItemEstoqueModulo pFiltro)
    {
        return new PecTagItemEstoqueModulo().SelRegistroTagItem(pFiltro, true);
    }

    /// <summary>
    /// Same pattern again, using a new item module rather than the pecItemRevendaModulo field.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("SelRegistroAgrupaItens")]
    public SelRegistro SelRegistroAgrupaItem(PecItemRevendaModulo pFiltro)
    {
        return new PecItemRevendaModulo().SelRegistroAgrupaItem(pFiltro, true);
    }



    /// <summary>
    /// This endpoint and the tag and e-commerce endpoints below also declare a 503. Like the other
    /// non-200 codes, it can only come from the error mapper's StatusCode.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("IncluiExcluiFlagItemRevenda")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiExcluiFlagItemRevenda(FiltroDadosEcommerceListaFlagsModel filtro)
    {
        try
        {
            // A single call adds or removes flags, depending on what the filter carries; the
            // module decides which, and this action only returns its result.
            return Ok(pecFlagsItemRevendaModulo.IncluiExcluiFlagItemRevenda(filtro));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("IncluiExcluiTagItemRevenda")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiExcluiTagItemRevenda(FiltroDadosEcommerceListaTagsModel filtro)
    {
        try
        {
            // This is the tag counterpart of IncluiExcluiFlagItemRevenda and uses the tag module.
            return Ok(pecTagItemRevendaModulo.IncluiExcluiTagItemRevenda(filtro));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }


    /// <summary>
    /// The action returns a non-generic ActionResult, so the 200 body type is documented only by
    /// the ProducesResponseType attribute.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("BuscaEcommerceTags")]
    [ProducesResponseType(typeof(List<PecTagItemRevendaModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult BuscaEcommerceTags(GetPecTagItemRevendaRequestModel filtro)
    {
        try
        {
            // The second argument is passed as null, as in the other module calls here that take
            // two arguments.
            return Ok(pecTagItemRevendaModulo.GetTagsItemRevendaByCodigo(filtro, null));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("BuscaEcommerceFlags")]
    [ProducesResponseType(typeof(List<PecFlagItemEstoqueModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<List<PecFlagItemEstoqueModel>> BuscaEcommerceFlags(GetPecFlagItemRevendaRequestModel filtro)
    {
        try
        {
            // The response is declared as a list of PecFlagItemEstoqueModel, while the lookup
            // itself goes to the flags item module.
            return Ok(pecFlagsItemRevendaModulo.GetFlagsItemRevendaByCodigo(filtro, null));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }


    /// <summary>
    /// Only 200 and 500 are declared here. The catch still returns whatever code the error mapper
    /// supplies, so a 412 can still reach the client.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("ListaObterIntegracoesNome")]
    [ProducesResponseType(typeof(List<ObterIntegracoesResponseModel>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<ObterIntegracoesResponseModel>> ListaObterIntegracoesNome(ObterIntegracoesRequestModel request)
    {
        try
        {
            return Ok(modulo.ObterIntegracoes(request));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("DeleteIntegracaoEcommerceGrupo")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DeleteIntegracaoEcommerceGrupo(DeleteIntegracaoEcommerceGrupoRequestModel filtro)
    {
        try
        {
            // Deletion of an e-commerce group integration is served by the grouping module, not by
            // the integrated-groups module.
            return Ok(modulo.DeleteIntegracaoEcommerceGrupo(filtro));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("SalvarIntegracaoEcommerceGrupo")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult SalvarIntegracaoEcommerceGrupo(SalvarIntegracaoEcommerceGrupoRequestModel pfiltro)
    {
        try
        {
            // The save is called with null as its second argument, and its result is returned as
            // the 200 body.
            return Ok(modulo.SalvarIntegracaoEcommerceGrupo(pfiltro, null));
        }
        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("ObterEcommerceGrupo")]
    [ProducesResponseType(typeof(List<ObterIntegracaoEcommerceGrupoResponseModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult ObterEcommerceGrupo(ObterIntegracaoEcommerceGrupoRequestModel filtro)
    {
        try
        {
            // The filter is passed straight through; the result is declared as a list of
            // ObterIntegracaoEcommerceGrupoResponseModel.
            return Ok(modulo.ObterEcommerceGrupo(filtro));
        }

        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("IncluiExcluiItemRevendaAgrupamento")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiExcluiItemRevendaAgrupamento(IncluiExcluiItemRevendaAgrupamentoRequestModel filtro)
    {
        try
        {
            // Items are added to or removed from a grouping by the item module, with null as the
            // second argument. Failures follow the same error-mapper path as the other actions.
            return Ok(pecItemRevendaModulo.IncluiExcluiItemRevendaAgrupamento(filtro, null));
        }

        catch (Exception e)
        {
            var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
        }
    }

}
