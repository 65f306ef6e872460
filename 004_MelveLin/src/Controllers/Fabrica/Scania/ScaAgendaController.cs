/*
 * Exposes scheduling endpoints under one base route. Each action passes its bound JSON body, or
 * for the single GET a route integer, straight to one ScaAgendaService held in a field. Every
 * action has the same shape: one service call whose result is wrapped in Ok, and a catch that
 * hands the exception to ExceptionManager.RetornaMensagemDeErro and replays the status code and
 * value of the ObjectResult it gets back. Query actions return the service's list of
 * ScaAgendaModel, save actions return its string, and the GET passes a fixed integer with the
 * route counter. The actions check no input and impose no order between calls; model binding
 * rejects malformed bodies before an action runs, and any further rules live in the service.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System;

namespace MelveLin.Controllers.Fabrica.Scania;

/// <summary>
/// Every action route below is appended to the rota constant. For example, the Consulta action
/// answers POST rota/Arquivos/Cores/Consulta, and the DsmGlobal, ScaBusinessIntelligence and
/// ScaPesquisaNps groups still sit under that same prefix. Because of ApiController, a body that
/// fails binding or validation gets an automatic 400 before any action runs, so such failures never
/// reach the catch blocks or the exception manager.
/// </summary>
[Route(ScaAgendaController.rota)]
[ApiController]
public class ScaAgendaController : ControllerBase
{
    /// <summary>
    /// The service comes from this field initializer rather than from dependency injection. ASP.NET
    /// Core activates a new controller for each request by default, so each request works with its
    /// own ScaAgendaService object and any state inside that object lasts for one request only.
    /// </summary>
    private readonly ScaAgendaService moduloAgendamento = new ScaAgendaService();
    /// <summary>
    /// This must stay a compile-time constant because attribute arguments such as the class-level
    /// Route accept only constants. Changing it moves every endpoint in this controller at once.
    /// </summary>
    private const string rota = "Fabrica/Scania/AgendaProcesso";

    /// <summary>
    /// Lists the schedules the service finds for the ArquivoNome in the request, the only field of
    /// ScaAgendaRequest read here. ObterAgendamentosArquivosCores also backs
    /// ConsultaAgendamentosKpisOficina, so changing what it selects changes both routes.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/Consulta")]
    [ProducesResponseType(200, Type = typeof(List<ScaAgendaModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ScaAgendaModel>> ConsultaAgendamentosArquivoCores([FromBody] ScaAgendaRequest arquivoBotao)
    {
        try
        {
            // ArquivoNome is forwarded without any check, so an empty or null name reaches the
            // service unchanged. An exception from dereferencing the body object or from the
            // service call ends in the catch below.
            return Ok(moduloAgendamento.ObterAgendamentosArquivosCores(arquivoBotao.ArquivoNome));
        }
        catch (Exception ex)
        {
            // RetornaMensagemDeErro turns the caught exception into an ObjectResult, and only its
            // StatusCode and Value are carried over. Content types or formatters set on that
            // result are lost when StatusCode builds the new response.
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            // If the manager's result has no status code, 500 is used, which matches the declared
            // BeltaroExceptionModel response. The 208 confirmation responses declared on the save
            // actions can only come from this path, because the try branch always returns 200.
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Saves a posted ScaAgendaModel at rota/Arquivos/Cores/Grava and returns the string
    /// GravaConfiguracao produces. The body has the same type as each item in the Consulta list, so
    /// a record read there can be sent back in the same shape.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/Grava")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AgendamentoArquivosCoresGrava([FromBody] ScaAgendaModel parametrosAgendamento)
    {
        try
        {
            // If the service returns null, the default output formatters answer 204 No Content
            // rather than 200 with an empty body. A non-null string is sent as 200.
            return Ok(moduloAgendamento.GravaConfiguracao(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// From here on, each save action pairs a route suffix, a model type and a service method that
    /// share the same ending, as Urgscn does here. Nothing derives one from another, so the three
    /// have to be kept in step by hand when any of them is renamed.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgscn")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgscn([FromBody] ScaAgendaUrgscnModel parametrosAgendamento)
    {
        try
        {
            // The bound model goes to the service as it is; this action neither checks nor alters
            // it before the call.
            return Ok(moduloAgendamento.GravaConfiguracaoUrgscn(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Posting to rota/Arquivos/Cores/GravaAgendamentoRecpen binds a ScaAgendaRecpenModel and
    /// forwards it to GravaConfiguracaoRecpen. The controller never builds the declared
    /// BeltaroDialogConfirmationModel itself; it reaches the client only as the value of the
    /// exception manager's result.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoRecpen")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoRecpen([FromBody] ScaAgendaRecpenModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoRecpen(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaRecdsmModel for rota/Arquivos/Cores/GravaAgendamentoRecdsm. The
    /// ProducesResponseType list only describes the endpoint in API metadata, so a status the
    /// manager returns outside 200, 208 and 500 is still sent unchanged.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoRecdsm")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoRecdsm([FromBody] ScaAgendaRecdsmModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoRecdsm(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            // The catch has no filter, so every exception type thrown by GravaConfiguracaoRecdsm,
            // expected or not, takes the same translation path.
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Saves a ScaAgendaUrgexcModel through GravaConfiguracaoUrgexc at
    /// rota/Arquivos/Cores/GravaAgendamentoUrgexc. By default the JSON input formatter ignores body
    /// fields that match no property of the model, so a body shaped for another variant can still
    /// bind, with its unmatched fields dropped.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgexc")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgexc([FromBody] ScaAgendaUrgexcModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgexc(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Handles rota/Arquivos/Cores/GravaAgendamentoUrgr01 with its own model and service method.
    /// Within this controller it shares only the service instance with the Urgr02 action below, so
    /// saving one does not call the other.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgr01")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgr01([FromBody] ScaAgendaUrgr01Model parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgr01(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Counterpart of Urgr01: ScaAgendaUrgr02Model is bound at
    /// rota/Arquivos/Cores/GravaAgendamentoUrgr02 and passed to GravaConfiguracaoUrgr02, whose
    /// string is returned under 200.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgr02")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgr02([FromBody] ScaAgendaUrgr02Model parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgr02(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Forwards a ScaAgendaRecnvsModel from rota/Arquivos/Cores/GravaAgendamentoRecnvs to
    /// GravaConfiguracaoRecnvs. Like every save here, it is a POST whose whole input is the JSON
    /// body; no route or query values are read.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoRecnvs")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoRecnvs([FromBody] ScaAgendaRecnvsModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoRecnvs(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Saves through GravaConfiguracaoUrgnds. The action is a one-line pass-through, so any rule
    /// about which Urgnds settings are accepted lives in the service or the model, not here.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgnds")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgnds([FromBody] ScaAgendaUrgndsModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgnds(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Three separate endpoints carry dsm in their names: this one, Recdsm above and the DsmGlobal
    /// save further down. Each binds its own model type and calls its own service method, so
    /// posting to one never reaches the others.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgdsm")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgdsm([FromBody] ScaAgendaUrgdsmModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgdsm(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaUrgnotModel for rota/Arquivos/Cores/GravaAgendamentoUrgnot. The Envnot action
    /// further down shares the suffix but has a different model and service method.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgnot")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgnot([FromBody] ScaAgendaUrgnotModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgnot(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// This is the only GET and the only action without a body: contador is bound from the last
    /// path segment. A segment that is not an int fails binding and gets a 400 from ApiController
    /// before the action runs. The declared 200 type is object because the result of
    /// ExecutaCoresENTRADA is passed through untyped.
    /// </summary>
    [HttpGet]
    [Route("Arquivos/Cores/ProcessaAgendadorCores/{contador}")]
    [ProducesResponseType(200, Type = typeof(object))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult ProcessaAgendadorCores(int contador)
    {
        try
        {
            // The first argument is a fixed literal, not taken from the request, so calls differ
            // only in contador. GET rota/Arquivos/Cores/ProcessaAgendadorCores/3 runs
            // ExecutaCoresENTRADA(-44804, 3), and a negative or zero contador is passed on as it
            // is.
            return Ok(moduloAgendamento.ExecutaCoresENTRADA(-44804, contador));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Posts to rota/Arquivos/Cores/GravaAgendamentoRecrtb bind ScaAgendaRecrtbModel, which goes
    /// unchanged to GravaConfiguracaoRecrtb; the string it returns becomes the 200 body.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoRecrtb")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoRecrtb([FromBody] ScaAgendaRecrtbModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoRecrtb(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Saves a ScaAgendaUrgpedModel through GravaConfiguracaoUrgped. Envped and Espped below share
    /// the ped ending, but they are distinct routes with distinct model types and service calls.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgped")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgped([FromBody] ScaAgendaUrgpedModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgped(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// First of the Env save actions. Each one, like this pairing of ScaAgendaEnvgavModel with
    /// GravaConfiguracaoEnvgav, keeps the same try and catch shape as the earlier Rec and Urg
    /// saves.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvgav")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvgav([FromBody] ScaAgendaEnvgavModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvgav(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaEnvtmoModel at rota/Arquivos/Cores/GravaAgendamentoEnvtmo and returns what
    /// GravaConfiguracaoEnvtmo returns. A failure inside that call becomes the status and body
    /// chosen by the exception manager.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvtmo")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvtmo([FromBody] ScaAgendaEnvtmoModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvtmo(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Forwards ScaAgendaEnvcatModel to GravaConfiguracaoEnvcat. The action is registered for POST
    /// only, so routing answers other HTTP methods on this path with 405 without running this code.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvcat")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvcat([FromBody] ScaAgendaEnvcatModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvcat(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Saves the Envesc variant: rota/Arquivos/Cores/GravaAgendamentoEnvesc binds
    /// ScaAgendaEnvescModel and passes it to GravaConfiguracaoEnvesc.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvesc")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvesc([FromBody] ScaAgendaEnvescModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvesc(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// The Envarp save takes the same path: the body binds to ScaAgendaEnvarpModel, the model goes
    /// to GravaConfiguracaoEnvarp, and the returned string goes out in a 200 response.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvarp")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvarp([FromBody] ScaAgendaEnvarpModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvarp(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaEnvpedModel and calls GravaConfiguracaoEnvped. Despite the shared ending, it
    /// does not go through the Urgped or Espped service methods.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvped")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvped([FromBody] ScaAgendaEnvpedModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvped(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Saves through GravaConfiguracaoEnvmod at rota/Arquivos/Cores/GravaAgendamentoEnvmod. As in
    /// every save here, the controller adds nothing to the service's string before returning it.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvmod")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvmod([FromBody] ScaAgendaEnvmodModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvmod(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// The Cancbo route sits among the Env saves but has its own ScaAgendaCancboModel and
    /// GravaConfiguracaoCancbo call; nothing here ties it to any Env endpoint.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoCancbo")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoCancbo([FromBody] ScaAgendaCancboModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoCancbo(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaEnvatuModel for rota/Arquivos/Cores/GravaAgendamentoEnvatu and hands it to
    /// GravaConfiguracaoEnvatu.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvatu")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvatu([FromBody] ScaAgendaEnvatuModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvatu(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// In the Envgac save, the route suffix, model type and service method all end in Envgac, and
    /// only their names keep them matched.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvgac")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvgac([FromBody] ScaAgendaEnvgacModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvgac(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Forwards ScaAgendaEnveaeModel to GravaConfiguracaoEnveae. The Enveaj action below is a
    /// separate endpoint with its own model and service method.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnveae")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnveae([FromBody] ScaAgendaEnveaeModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnveae(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaEnvgatModel at rota/Arquivos/Cores/GravaAgendamentoEnvgat and returns the
    /// string from GravaConfiguracaoEnvgat unchanged.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvgat")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvgat([FromBody] ScaAgendaEnvgatModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvgat(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Enveaj save: the posted body binds to ScaAgendaEnveajModel, and GravaConfiguracaoEnveaj
    /// alone decides the string sent back.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnveaj")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnveaj([FromBody] ScaAgendaEnveajModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnveaj(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaEnvnatModel at rota/Arquivos/Cores/GravaAgendamentoEnvnat and returns the
    /// result of GravaConfiguracaoEnvnat.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvnat")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvnat([FromBody] ScaAgendaEnvnatModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvnat(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Saves the Envdcp variant through GravaConfiguracaoEnvdcp. Envdsc and Envdse below are
    /// different endpoints, each with its own model.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvdcp")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvdcp([FromBody] ScaAgendaEnvdcpModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvdcp(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Clients reach this action at rota/Arquivos/Cores/GravaAgendamentoEndsc, because routing uses
    /// the Route segment and not the method name. The body binds to ScaAgendaEnvdscModel and goes
    /// to GravaConfiguracaoEnvdsc. Renaming the method alone leaves the URL as it is.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEndsc")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvdsc([FromBody] ScaAgendaEnvdscModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvdsc(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaEnvnotModel and calls GravaConfiguracaoEnvnot; the Urgnot save above uses a
    /// different model and service method.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvnot")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvnot([FromBody] ScaAgendaEnvnotModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvnot(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Espped save at rota/Arquivos/Cores/GravaAgendamentoEspped, passing ScaAgendaEsppedModel to
    /// GravaConfiguracaoEspped. This is a third separate ped endpoint beside Urgped and Envped.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEspped")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEspped([FromBody] ScaAgendaEsppedModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEspped(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaUrgnfvModel and forwards it to GravaConfiguracaoUrgnfv, returning the
    /// service's string as a 200 body.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoUrgnfv")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoUrgnfv([FromBody] ScaAgendaUrgnfvModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoUrgnfv(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Envdse save through GravaConfiguracaoEnvdse. It completes the Envdcp, Envdsc and Envdse
    /// trio, each with its own model and route.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvdse")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvdse([FromBody] ScaAgendaEnvdseModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvdse(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// This action sits under a DsmGlobal segment instead of Arquivos/Cores, so its URL is
    /// rota/DsmGlobal/GravaAgendamentoEnvioDsmGlobal. Neither the action name GravaAgendamentoDsm
    /// nor the service name GravaConfiguracaoDsm appears in the path.
    /// </summary>
    [HttpPost]
    [Route("DsmGlobal/GravaAgendamentoEnvioDsmGlobal")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoDsm([FromBody] ScaAgendaDsmModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoDsm(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Also under DsmGlobal: rota/DsmGlobal/GravaAgendamentoRecebeTsl binds ScaAgendaTslDsmModel
    /// and calls GravaConfiguracaoTslDsm, separately from the DsmGlobal save above.
    /// </summary>
    [HttpPost]
    [Route("DsmGlobal/GravaAgendamentoRecebeTsl")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoTslDsm([FromBody] ScaAgendaTslDsmModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoTslDsm(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Back under Arquivos/Cores: binds ScaAgendaRecgarModel at
    /// rota/Arquivos/Cores/GravaAgendamentoRecgar and returns what GravaConfiguracaoRecgar returns.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoRecgar")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoRecgar([FromBody] ScaAgendaRecgarModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoRecgar(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Last of the Arquivos/Cores saves: ScaAgendaEnvglaModel goes to GravaConfiguracaoEnvgla at
    /// rota/Arquivos/Cores/GravaAgendamentoEnvgla.
    /// </summary>
    [HttpPost]
    [Route("Arquivos/Cores/GravaAgendamentoEnvgla")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendamentoEnvgla([FromBody] ScaAgendaEnvglaModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoEnvgla(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Answers rota/ScaBusinessIntelligence/ConsultaAgendamentosKpisOficina with the same service
    /// call as ConsultaAgendamentosArquivoCores. For a given ArquivoNome, both routes return the
    /// same list; only the URL differs.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/ConsultaAgendamentosKpisOficina")]
    [ProducesResponseType(200, Type = typeof(List<ScaAgendaModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ScaAgendaModel>> ConsultaAgendamentosKpisOficina([FromBody] ScaAgendaRequest arquivoBotao)
    {
        try
        {
            return Ok(moduloAgendamento.ObterAgendamentosArquivosCores(arquivoBotao.ArquivoNome));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Unlike the Arquivos/Cores saves, most ScaBusinessIntelligence saves declare no 208 response.
    /// Their catch is the same, though, so a 208 from the exception manager would still be sent;
    /// the attributes only shape the API description. This action binds ScaRelBiRecursoModel and
    /// calls GravaConfigRelBiRecurso.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiRecurso")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiRecurso([FromBody] ScaRelBiRecursoModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiRecurso(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// ScaAgendaRelBiModel is the body type here and in the CheckList, Interrupcoes, AgeServicos,
    /// VendasPerdidas and Rentabilidade actions, so the same JSON can be posted to any of the six.
    /// Only the route decides which service method receives it, here GravaConfigRelBiFatOficina.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiFatOFicina")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiFatOFicina([FromBody] ScaAgendaRelBiModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiFatOficina(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Takes the shared ScaAgendaRelBiModel and passes it to GravaConfigRelBiCheckList. Posting the
    /// same body to GravaAgendaRelBiFatOFicina would reach a different service method.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiCheckList")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiCheckList([FromBody] ScaAgendaRelBiModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiCheckList(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Unlike the six shared-model actions, this one binds its own ScaAgendaRelBiLinhaProdutoModel
    /// before calling GravaConfigRelBiLinhaProduto.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiLinhaProduto")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiLinhaProduto([FromBody] ScaAgendaRelBiLinhaProdutoModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiLinhaProduto(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// The shared ScaAgendaRelBiModel again, sent to GravaConfigRelBiInterrupcoes at
    /// rota/ScaBusinessIntelligence/GravaAgendaRelBiInterrupcoes.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiInterrupcoes")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiInterrupcoes([FromBody] ScaAgendaRelBiModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiInterrupcoes(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds the dedicated ScaAgendaRelBiFluxoOficinaModel and calls GravaConfigRelBiFluxoOficina;
    /// its declared responses are 200 and 500 only.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiFluxoOficina")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiFluxoOficina([FromBody] ScaAgendaRelBiFluxoOficinaModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiFluxoOficina(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Another action taking ScaAgendaRelBiModel; the route
    /// rota/ScaBusinessIntelligence/GravaAgendaRelBiAgeServicos selects
    /// GravaConfigRelBiAgeServicos.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiAgeServicos")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiAgeServicos([FromBody] ScaAgendaRelBiModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiAgeServicos(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Passes the shared ScaAgendaRelBiModel to GravaConfigRelBiVendasPerdidas and returns its
    /// string under 200.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiVendasPerdidas")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiVendasPerdidas([FromBody] ScaAgendaRelBiModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiVendasPerdidas(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// The only ScaBusinessIntelligence save that declares a 208 confirmation response. It binds
    /// its own ScaAgendaRelBiFatClientesModel and calls GravaConfigRelBiFatClientes.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiFatClientes")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiFatClientes([FromBody] ScaAgendaRelBiFatClientesModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiFatClientes(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// The sixth action taking ScaAgendaRelBiModel, routed to GravaConfigRelBiRentabilidade at
    /// rota/ScaBusinessIntelligence/GravaAgendaRelBiRentabilidade.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiRentabilidade")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiRentabilidade([FromBody] ScaAgendaRelBiModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiRentabilidade(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Binds ScaAgendaRelBiServicePackModel and calls GravaConfigRelBiServicePack, the last of the
    /// ScaBusinessIntelligence saves.
    /// </summary>
    [HttpPost]
    [Route("ScaBusinessIntelligence/GravaAgendaRelBiServicePack")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaAgendaRelBiServicePack([FromBody] ScaAgendaRelBiServicePackModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfigRelBiServicePack(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Reads the same ScaAgendaRequest as the other two queries but calls ObterAgendamentosNps
    /// instead of ObterAgendamentosArquivosCores. The list therefore comes from a different service
    /// query, though its items are still typed ScaAgendaModel.
    /// </summary>
    [HttpPost]
    [Route("ScaPesquisaNps/ConsultaAgendamentoNps")]
    [ProducesResponseType(200, Type = typeof(List<ScaAgendaModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ScaAgendaModel>> ConsultaAgendamentoNps([FromBody] ScaAgendaRequest arquivoBotao)
    {
        try
        {
            return Ok(moduloAgendamento.ObterAgendamentosNps(arquivoBotao.ArquivoNome));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// The three ScaPesquisaNps saves all bind ScaPesquisaNpsModel, and only the route picks which
    /// service method receives the body, here GravaConfiguracaoNpsOwnerFeedbackVendas.
    /// </summary>
    [HttpPost]
    [Route("ScaPesquisaNps/GravaConfiguracaoNpsOwnerFeedbackVendas")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaConfiguracaoNpsOwnerFeedbackVendas([FromBody] ScaPesquisaNpsModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoNpsOwnerFeedbackVendas(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Takes the same ScaPesquisaNpsModel body as the Vendas save and forwards it to
    /// GravaConfiguracaoNpsOwnerFeedbackServicos. A body posted to the wrong one of these routes
    /// still binds without error.
    /// </summary>
    [HttpPost]
    [Route("ScaPesquisaNps/GravaConfiguracaoNpsOwnerFeedbackServicos")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaConfiguracaoNpsOwnerFeedbackServicos([FromBody] ScaPesquisaNpsModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoNpsOwnerFeedbackServicos(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }

    /// <summary>
    /// Last NPS save: ScaPesquisaNpsModel goes to GravaConfiguracaoNpsDriverFeedback at
    /// rota/ScaPesquisaNps/GravaConfiguracaoNpsDriverFeedback, with the same 200, 208 and 500
    /// declarations as the two above.
    /// </summary>
    [HttpPost]
    [Route("ScaPesquisaNps/GravaConfiguracaoNpsDriverFeedback")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> GravaConfiguracaoNpsDriverFeedback([FromBody] ScaPesquisaNpsModel parametrosAgendamento)
    {
        try
        {
            return Ok(moduloAgendamento.GravaConfiguracaoNpsDriverFeedback(parametrosAgendamento));
        }
        catch (Exception ex)
        {
            ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exception.StatusCode ?? 500, exception.Value);
        }
    }
}
