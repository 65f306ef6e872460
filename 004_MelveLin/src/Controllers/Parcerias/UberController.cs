/*
 * Exposes the Uber partnership as an HTTP API under "Parcerias/Uber" and adds no business logic of
 * its own. Each action passes its route, query, header or body values to one of two modules held
 * in fields. Registration records, trip records, suggestions and permissions go to uberModulo,
 * while estimates, authentication URLs, trip lookups, cancellation, driver state and address
 * autocomplete go to uberApiModulo. Trip requests are the one place where both meet: the
 * integration module is handed to uberModulo as an argument. Every action wraps its call in the
 * same try/catch that turns any exception into the status code and body chosen by
 * ExceptionManager.RetornaMensagemDeErro.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.SisLog.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

#region snippet
namespace MelveLin.Controllers.Parcerias
{
  using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

  [Route("Parcerias/Uber")]
  [ApiController]
  public class UberController : ControllerBase
  {
    /// <summary>
    /// Both modules are created by field initializers, so each controller instance gets its own
    /// pair; with ASP.NET Core's default controller activation that means a fresh pair for every
    /// request, and no state carries over between calls.
    /// </summary>
    private readonly UberModulo uberModulo = new UberModulo();
    /// <summary>
    /// The two constructor arguments are passed as fixed literals; every integration call made
    /// through this controller uses the instance built with them.
    /// </summary>
    private readonly UberIntegracaoModulo uberApiModulo = new UberIntegracaoModulo(1,1);

    /// <summary>
    /// The organisation UUID travels in the route together with the branch code, so both must be
    /// URL-safe strings. Success always reports ErrorCode "200Ok", and ErrorMessage carries
    /// whatever string uberModulo.ConfirmaCadastro returns.
    /// </summary>
    [HttpPut("Cadastro/{codigoFilial}/{orgUuid}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BusBaseResponse))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<BusBaseResponse> ConfirmaCadastro(string codigoFilial, string orgUuid)
    {
      try
      {
        var response = new BusBaseResponse()
        {
          ErrorCode = "200Ok",
          ErrorMessage = uberModulo.ConfirmaCadastro(codigoFilial, orgUuid),
        };

        return Ok(response);
      }
      catch (Exception ex)
      {
        // The result carries a nullable StatusCode and a Value body; the status drives both the
        // log decision below and the HTTP response.
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        // Only precondition failures (412) are logged here; a 500 or any other mapped status goes
        // back to the caller without an entry in SisLog.
        if(exceptionResult.StatusCode == 412)
        {
          // The entry is written with high severity and embeds exceptionResult.Value in its
          // description. Its return value is not awaited, so the HTTP response does not wait for
          // the log write to finish.
          SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
          {
            Descricao = $"Falha ao atualizar o cadastro Uber da revenda {codigoFilial} - Org UUID não foi atualizado pois {exceptionResult.Value}",
            Processo = EnumListaProcessos.Parceria_Uber,
            Operacao = 1
          },EnumListaSeveridades.Alta);
        }

        // When the mapper leaves StatusCode null, the response falls back to 500. For example, a
        // result of { StatusCode = null, Value = "x" } yields HTTP 500 with body "x", while {
        // StatusCode = 412 } keeps 412.
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// Empresa and revenda are bound as ints from the route, so a non-numeric segment fails model
    /// binding before the action runs.
    /// </summary>
    [HttpGet("ObtemUrlAutenticacao/{empresa}/{revenda}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ObtemUrlAutenticacao(int empresa, int revenda)
    {
      try
      {
        // The URL string comes from the integration module and is returned unchanged as the 200
        // body.
        return Ok(uberApiModulo.ObtemUrlAutenticacao(empresa, revenda));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// This POST takes a UberWebhookTripUpdateModel from the body. Whatever
    /// uberModulo.AtualizarCorrida returns becomes the 200 payload as it is.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("AtualizarCorrida")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BusBaseResponse))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<BusBaseResponse> AtualizarCorrida(UberWebhookTripUpdateModel registro)
    {
      try
      {
        var response = uberModulo.AtualizarCorrida(registro);
        return Ok(response);
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    #region Cadastro
    /// <summary>
    /// The two route values are packed into a CacUberBaseModel key, because ObterRegistroCacUber
    /// takes a model rather than separate ids.
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("ObtemRegistro/{Empresa}/{Revenda}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CacUberTestaLicencaModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<CacUberTestaLicencaModel> ObtemRegistroCacUber(int Empresa, int Revenda)
    {
      try
      {
        return Ok(uberModulo.ObterRegistroCacUber(new CacUberBaseModel() { Empresa = Empresa, Revenda = Revenda }));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// ambienteSandbox is a query flag that defaults to false when omitted, so a plain POST creates
    /// the record for the non-sandbox environment.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("CriaRegistro")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> CriaRegistroCacUber(CacUberCriaModel Registro, bool ambienteSandbox = false)
    {
      try
      {
        return Ok(uberModulo.CriaRegistroCacUber(Registro, ambienteSandbox));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// Unlike CriaRegistro, the sandbox flag here is nullable and is passed through as null when
    /// absent, which leaves the choice to uberModulo.
    /// </summary>
    [AcceptVerbs("PUT")]
    [Route("AlteraRegistro")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AlteraRegistroCacUber(CacUberEstruturaUpdateModel Registro, bool? ambienteSandbox)
    {
      try
      {
        // The body carries both the record identifier and the new data, split here into two
        // arguments. A null body or a null property throws inside the try and is mapped like any
        // other exception.
        return Ok(uberModulo.AlteraRegistroCacUber(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, ambienteSandbox));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// The Usuario segment is forwarded along with the company and branch ids to the module's
    /// delete call.
    /// </summary>
    [AcceptVerbs("DELETE")]
    [Route("ExcluiRegistroCacUber/{Empresa}/{Revenda}/{Usuario}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ExcluiRegistroCacUber(int Empresa, int Revenda, int Usuario)
    {
      try
      {
        return Ok(uberModulo.ExcluiRegistroCacUber(Empresa, Revenda, Usuario));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }
    #endregion

    /// <summary>
    /// Contato is a long, unlike the int company and branch ids; the suggestion is built entirely
    /// by uberModulo from these three values.
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("Sugestao/{Empresa}/{Revenda}/{Contato}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(UberModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<UberModel> ObtemSugestaoCorrida(int Empresa, int Revenda, long Contato)
    {
      try
      {
        return Ok(uberModulo.ObtemSugestaoCorrida(Empresa, Revenda, Contato));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// The only non-200 responses come from the catch block, so the documented 208 with a
    /// dialog-confirmation body can only be produced when ExceptionManager maps an exception to
    /// that status.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("Estimativa")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(UberProductEstimateResponseModel))]
    [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<UberProductEstimateResponseModel> Estimativa([FromBody] UberSolicitarEstimativaModel enderecosCorrida, [FromQuery] string codigoFilial, [FromHeader] string runId)
    {
      try
      {
        // The addresses come from the body, codigoFilial from the query string and runId from a
        // request header, and all three are forwarded unchanged.
        return Ok(uberApiModulo.ObtemEstimativa(enderecosCorrida, codigoFilial, runId));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// tipoProduto has no binding attribute; because it is an enum type, the framework binds it
    /// from the query string alongside codigoFilial.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("CriaMotoristaSandBox")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> CriaMotoristaSandBox([FromBody] UberSolicitarEstimativaModel enderecosCorrida, UberParentProductType tipoProduto, [FromQuery] string codigoFilial)
    {
      try
      {
        return Ok(uberApiModulo.CriaMotoristaSandbox(enderecosCorrida, codigoFilial, tipoProduto));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// codigoFilial and usuario come from the route, while contato and valorEstimado are optional
    /// query values passed on as null when missing.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("SolicitaCorrida/{codigoFilial}/{usuario}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(UberGuestTripResponseModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<UberGuestTripResponseModel> SolicitarCorrida([FromBody] UberGuestTripRequestModel runObject, string codigoFilial, int usuario, [FromQuery] long? contato, [FromQuery] decimal? valorEstimado, [FromHeader] string runId)
    {
      try
      {
        // The controller's integration module is handed to uberModulo, so the trip request and any
        // follow-up work inside SolicitarCorrida use the same uberApiModulo instance as the rest
        // of this request.
        return Ok(uberModulo.SolicitarCorrida(uberApiModulo, runObject, codigoFilial, usuario, contato, valorEstimado, runId));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// This status lookup goes through uberModulo and needs only the event id, whereas
    /// ConsultaCorrida below goes through the integration module and also needs a branch code and
    /// run id.
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("ConsultaStatusCorrida/{eventId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ConsultaStatusCorrida(string eventId)
    {
      try
      {
        return Ok(uberModulo.ConsultaStatusCorrida(eventId));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    [AcceptVerbs("GET")]
    [Route("ConsultaCorrida/{eventId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(UberGuestTripDetailsResponseModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<UberGuestTripDetailsResponseModel> ConsultaCorrida(string eventId, [FromQuery] string codigoFilial, [FromHeader] string runId)
    {
      try
      {
        // The trip details come from uberApiModulo, keyed by event id, branch code and the runId
        // header.
        return Ok(uberApiModulo.ConsultaCorrida(eventId, codigoFilial, runId));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// The filter arrives as a POST body rather than query values, and the list of trip records
    /// from uberModulo is returned as it is.
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("ConsultaListaCorridas")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacUberTripResponse>))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<CacUberTripResponse>> ConsultaListaCorridas([FromBody] CacUberTripRequest request)
    {
      try
      {
        return Ok(uberModulo.ObterListaCacUberTrip(request));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// The event id selects trip records through uberModulo and returns a list of CacUberTripModel
    /// rather than a single record.
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("ConsultaDetalhesCorrida/{eventId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacUberTripModel>))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<CacUberTripModel>> ConsultaDetalhesCorrida(string eventId)
    {
      try
      {
        return Ok(uberModulo.ObterRegistroCacUberTrip(eventId));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// Cancellation is delegated to the integration module with the event id, branch code and runId
    /// header, and its string result becomes the 200 body.
    /// </summary>
    [AcceptVerbs("DELETE")]
    [Route("CancelaCorrida/{eventId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> CancelaCorrida(string eventId, [FromQuery] string codigoFilial, [FromHeader] string runId)
    {
      try
      {
        return Ok(uberApiModulo.CancelaCorrida(eventId, codigoFilial, runId));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// The route template names runId and novoStatus, but runId is declared [FromHeader].
    /// novoStatus has no attribute, so it binds from the route segment of the same name as a
    /// UberDriverState enum value.
    /// </summary>
    [AcceptVerbs("PUT")]
    [Route("MudaStatusMotorista/{runId}/{novoStatus}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(UberStateChangeResponseModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<UberStateChangeResponseModel> MudaStatusMotorista([FromHeader] string runId, [FromQuery] string codigoFilial, UberDriverState novoStatus)
    {
      try
      {
        return Ok(uberApiModulo.MudaStatusMotorista(runId, codigoFilial, novoStatus));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// The boolean comes straight from uberModulo.PermiteChamarCorridaUber. A false answer is still
    /// a 200; only an exception produces 412 or 500.
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("PermiteChamarCorridaUber/{empresa}/{revenda}/{usuario}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> PermiteChamarCorridaUber(int empresa, int revenda, int usuario)
    {
      try
      {
        return Ok(uberModulo.PermiteChamarCorridaUber(empresa, revenda, usuario));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }

    /// <summary>
    /// Only endereco appears in the route; codigoFilial has no attribute and, being a simple type
    /// not in the template, is bound from the query string.
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("ObterListaEnderecoAutocomplete/{endereco}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(UberAddressAutocompleteListModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<UberAddressAutocompleteListModel> ObterListaEnderecoAutocomplete(string codigoFilial, string endereco)
    {
      try
      {
        return Ok(uberApiModulo.ObterEnderecoAutocomplete(codigoFilial, endereco));
      }
      catch (Exception ex)
      {
        var exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(exceptionResult.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionResult.Value);
      }
    }
  }
}
#endregion
