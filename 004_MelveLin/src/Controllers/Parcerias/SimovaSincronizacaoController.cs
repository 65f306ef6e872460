/*
 * Exposes HTTP endpoints that run one synchronization or inactivation call on
 * SimovaComunicacaoModulo for a given Empresa and Revenda taken from the route. Every action
 * follows the same path: it builds a fresh module for that pair, calls one Sincroniza* method, and
 * logs the request URL, a parameter summary and the serialized result through
 * CNPUtils.GravaLogRequest. It then returns 200 with that result. On any exception,
 * ExceptionManager.RetornaMensagemDeErro turns the exception into an ObjectResult whose status and
 * body are returned instead. No state is kept between requests, and the Inativa* actions reuse the
 * same module methods with their last boolean set to true.
 */
#nullable enable


using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace MelveLin.Controllers.Parcerias;

/// <summary>
/// Every action route below is appended to this prefix, so the service sync is reached at, for
/// example, GET Parcerias/Simova/Sincronizacao/Servico/1/2/15. Because of ApiController, the
/// complex parameter of the POST action is bound from the request body.
/// </summary>
[Route("Parcerias/Simova/Sincronizacao")]
[ApiController]
public class SimovaSincronizacaoController : ControllerBase
{
    /// <summary>
    /// Servico is optional in the route (the "?" segment), so Servico/1/2 reaches this action with
    /// Servico null, and that null goes straight to the module. The call passes true, false here.
    /// InativaServico passes true, true, so the third argument is what separates a plain sync from
    /// an inactivation.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("Servico/{Empresa}/{Revenda}/{Servico?}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaServico(int Empresa, int Revenda, int? Servico)
    {
        // The module is built inside the try, so a failure in its constructor is also turned into
        // an error response rather than escaping the action.
        try
        {
            // A new module per request ties every call to this Empresa/Revenda pair. Nothing is
            // cached or shared across requests.
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaServico(Servico, true, false);

            // Logging runs only after the sync returns. If the log write itself throws, the catch
            // block still produces an error response, even though the sync already ran.
            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Servico: {Servico}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            // The mapper's result is used without a null check, so this path relies on
            // RetornaMensagemDeErro always returning an object.
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            // The failure log passes null for the parameter summary and records only e.Message, so
            // the route values and the stack trace are not in this entry.
            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            // When the mapped result carries no status code, 500 is used. For example, a
            // StatusCode of null with a message body yields HTTP 500 with that body, while a
            // mapped 400 is passed through unchanged.
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// Peca is optional, and the module gets a single flag. False here means sync, and InativaPeca
    /// sends true for the same id.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("Peca/{Empresa}/{Revenda}/{Peca?}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaPeca(int Empresa, int Revenda, int? Peca)
    {
        try
        {
            // This uses the same per-request module construction as the other actions, so each
            // call sees only this Empresa/Revenda.
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // When the Peca segment is absent, null is forwarded.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaPeca(Peca, false);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Peca: {Peca}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// TipoEquipamento is optional. The module call takes a second argument that both this action
    /// and InativaTipoEquipamento always pass as null, so only the id and the final flag vary from
    /// this controller.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("TipoEquipamento/{Empresa}/{Revenda}/{TipoEquipamento?}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaTipoEquipamento(int Empresa, int Revenda, int? TipoEquipamento)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // Null in the middle position is fixed for every request from this controller.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaTipoEquipamento(TipoEquipamento, null, false);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Tipo Equipamento: {TipoEquipamento}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// Unlike the other keys, ModeloEquipamento is a string, so the route accepts non-numeric
    /// values. An omitted segment leaves the parameter without a value before it is forwarded.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("ModeloEquipamento/{Empresa}/{Revenda}/{ModeloEquipamento?}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaModeloEquipamento(int Empresa, int Revenda, string ModeloEquipamento)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // As with TipoEquipamento, the second argument is always null here, and false selects
            // sync rather than inactivation.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaModeloEquipamento(ModeloEquipamento, null, false);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Modelo: {ModeloEquipamento}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// Funcionario is optional and follows the one-flag shape of SincronizaPeca. False here means
    /// sync, and InativaFuncionario sends true.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("Funcionario/{Empresa}/{Revenda}/{Funcionario?}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaFuncionario(int Empresa, int Revenda, int? Funcionario)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // When the Funcionario segment is absent, null is forwarded to the module.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaFuncionario(Funcionario, false);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Funcionario: {Funcionario}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// Parada is optional and uses the same one-flag call. InativaParada sends true for the same
    /// id.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("Parada/{Empresa}/{Revenda}/{Parada?}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaParada(int Empresa, int Revenda, int? Parada)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // A null Parada from an omitted segment is passed through unchanged.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaParada(Parada, false);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Parada: {Parada}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// This is the only POST action. The OrdemServico segment has no "?", so a request without it
    /// does not match this route. Romaneios is read from the JSON body, and its binding runs before
    /// the try, so a malformed body is rejected by the framework and never reaches the catch block.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("POST")]
    [Route("OrdemServico/{Empresa}/{Revenda}/{OrdemServico}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaOrdemServico(int Empresa, int Revenda, int OrdemServico, SincronizaOrdemServicoParametrosSimovaModel Romaneios)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // The call passes the id and the body model only, with no sync/inactivation flag.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaOrdemServico(OrdemServico, Romaneios);

            // The body is serialized a second time here so the log entry holds both the sent
            // Romaneios and the returned result.
            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Ordem de Servico: {OrdemServico} / Romaneios: {JsonConvert.SerializeObject(Romaneios)}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// GrupoServico follows the same (id, true, false) shape as SincronizaServico. The inactivation
    /// region below has no counterpart for it.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("GrupoServico/{Empresa}/{Revenda}/{GrupoServico?}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> SincronizaGrupoServico(int Empresa, int Revenda, int? GrupoServico)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // When GrupoServico is omitted, null is forwarded with the same fixed flags.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaGrupoServico(GrupoServico, true, false);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Grupo de Serviço: {GrupoServico}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    #region INATIVACOES

    /// <summary>
    /// Inactivation endpoints use GET and make the id mandatory: the route segment has no "?" and
    /// the parameter is a plain int, so a request without an id does not match this route.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("InativaServico/{Empresa}/{Revenda}/{Servico}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> InativaServico(int Empresa, int Revenda, int Servico)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // This is the same module method as SincronizaServico, with identical first and second
            // arguments. Only the final true differs.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaServico(Servico, true, true);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Servico: {Servico}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// This inactivates a single Peca by calling the sync method with its flag set to true.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("InativaPeca/{Empresa}/{Revenda}/{Peca}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> InativaPeca(int Empresa, int Revenda, int Peca)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            // Peca is never null here because the route requires it.
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaPeca(Peca, true);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Peca: {Peca}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// The required TipoEquipamento id is sent with the same null middle argument as the sync
    /// action, plus true.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("InativaTipoEquipamento/{Empresa}/{Revenda}/{TipoEquipamento}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> InativaTipoEquipamento(int Empresa, int Revenda, int TipoEquipamento)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaTipoEquipamento(TipoEquipamento, null, true);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Tipo Equipamento: {TipoEquipamento}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// The route requires the string key, so any text segment reaches the module with the
    /// inactivation flag set.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("InativaModeloEquipamento/{Empresa}/{Revenda}/{ModeloEquipamento}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> InativaModeloEquipamento(int Empresa, int Revenda, string ModeloEquipamento)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaModeloEquipamento(ModeloEquipamento, null, true);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Modelo: {ModeloEquipamento}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// This inactivates a single Funcionario. Apart from the final true, the request and logging
    /// path matches SincronizaFuncionario.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("InativaFuncionario/{Empresa}/{Revenda}/{Funcionario}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> InativaFuncionario(int Empresa, int Revenda, int Funcionario)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaFuncionario(Funcionario, true);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Funcionario: {Funcionario}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    /// <summary>
    /// This inactivates a single Parada through SincronizaParada with true. Errors are mapped in
    /// the same way as in every other action.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("InativaParada/{Empresa}/{Revenda}/{Parada}")]
    public ActionResult<RetornoRegistroSimovaBeltaroModel> InativaParada(int Empresa, int Revenda, int Parada)
    {
        try
        {
            SimovaComunicacaoModulo modulo = new(Empresa, Revenda);
            RetornoRegistroSimovaBeltaroModel retorno = modulo.SincronizaParada(Parada, true);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Parada: {Parada}", JsonConvert.SerializeObject(retorno), "", "log");

            return Ok(retorno);

        }
        catch (Exception e)
        {
            ObjectResult? res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message, "", "log");
            return StatusCode(res.StatusCode ?? 500, res.Value);
        }
    }

    #endregion INATIVACOES
}
