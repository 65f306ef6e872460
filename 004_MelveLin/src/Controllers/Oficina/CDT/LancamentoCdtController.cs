/*
 * An ASP.NET Core API controller for launch records that maps each HTTP route to one call on a
 * module class and returns its result, mostly as 200 OK. Listing endpoints pass route values or
 * the request body straight through. The start, close and launch endpoints first build a module
 * bound to the request's empresa and revenda, and the start and close ones also build a request
 * model before calling it. Nearly every action wraps its call in the same try/catch, which turns
 * any exception into a status code and body through ExceptionManager.RetornaMensagemDeErro. A few
 * actions also write the URL, input and output to a request log through CNPUtils.GravaLogRequest.
 */
using MelveLin.Application.Oficina.CDT.Model;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Oficina.CDT;

/// <summary>
/// Every relative route below is prefixed with "LancamentoCDT". A template that starts with "/",
/// like the one on ObterMotivoParalizarCDT, ignores this prefix.
/// </summary>
[Route("LancamentoCDT")]
[ApiController]
public class LancamentoCdtController : MelveLinControllerBase<LancamentoCdtController>
{
    /// <summary>
    /// Field initializers create these modules with their parameterless constructors. ASP.NET Core
    /// creates a new controller per request by default, so each request gets its own instances.
    /// </summary>
    private readonly OfiMecanicoModulo ofiMecanicoModulo = new();
    private readonly LancamentoCDTModulo lancamentoCDTModulo = new();
    /// <summary>
    /// This shared instance has no empresa or revenda. IniciaCDT, EncerraCDT and LancarCDT build
    /// their own OfiCdtModulo from the request values instead.
    /// </summary>
    private readonly OfiCdtModulo ofiCDTModulo = new();
    
    [HttpGet("Lista/OrigemLancamentoCDT")]
    [ProducesResponseType(200, Type = typeof(IList<ListaSelectModel>))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ListaSelectModel>> OrigemLancamentoCDT()
    {
        try
        {
            // The list comes from a property of a newly constructed model, so this action reads no
            // input at all.
            return Ok(new OrigemLancamentoCDTModel().IdentificadorOrigemLancamentoCDT);
        }
        catch (Exception ex)
        {
            // Each catch block maps the exception to a result object that carries a status code
            // and a value. This keeps module errors out of the framework's default error response.
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            // When the mapped result has no status code, 500 is used. The body is the mapped
            // value, not the raw exception.
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpGet("Lista/MecanicosDisponiveis/{empresa}/{revenda}/{usuario}")]
    [ProducesResponseType(200, Type = typeof(IList<OfiMecanicoModel>))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<OfiMecanicoModel>> ObtemMecanicosDisponiveis(int empresa, int revenda, int usuario)
    {
        try
        {
            // The fourth argument is always false here, and no route segment can change it.
            return Ok(ofiMecanicoModulo.ObtemMecanicosDisponiveis(empresa, revenda , usuario , false));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("Lista/Pendentes")]
    [ProducesResponseType(200, Type = typeof(IList<LancamentoCDTPendenteResult>))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<LancamentoCDTPendenteResult>> ListaPendentes(LancamentoCDTRequest request)
    {
        try
        {            
            // The filter travels in the POST body, and the module's list is returned unchanged.
            return Ok(lancamentoCDTModulo.ListaPendentes(request));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("Lista/ConsultaAgendaOficinaOS")]
    [ProducesResponseType(200, Type = typeof(IList<OfiCdtConsultaResult>))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<OfiCdtConsultaResult>> ConsultaAgendaOficinaOS(OfiLancamentoCDTOSRequest request)
    {
        try
        {            
            // This call goes to the shared OfiCdtModulo instance, not to a module bound to the
            // request's empresa and revenda.
            return Ok(ofiCDTModulo.ConsultaAgendaOficinaOS(request));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("Lista/Andamento")]
    [ProducesResponseType(200, Type = typeof(IList<LancamentoCDTAndamentoResult>))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<LancamentoCDTAndamentoResult>> ListaAndamento(LancamentoCDTRequest request)
    {
        try
        {            
            return Ok(lancamentoCDTModulo.ListaAndamento(request));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }

    [HttpPost("BotaoAndamento/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(List<RetornaDadosBotaoAndamento>))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<RetornaDadosBotaoAndamento>> BotaoAndamentoCDT(int empresa, int revenda)
    {
        try
        {
            // This POST takes only route values and has no body. The module result is returned
            // as-is.
            return Ok(ofiCDTModulo.BotaoAndamentoCDT(empresa, revenda));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }


    [HttpPost("BotaoExecucao/{empresa}/{revenda}/{nroOs}/{contato}")]
    [ProducesResponseType(200, Type = typeof(RetornaDadosBotaoExecucao))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<RetornaDadosBotaoExecucao> BotaoExecucao(int empresa, int revenda, int nroOs, long contato)
    {
        try
        {
            // The contato route value binds to a long, so values beyond the int range are accepted
            // here.
            return Ok(ofiCDTModulo.BotaoExecucao(empresa, revenda, nroOs, contato));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("IniciaCDT")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> IniciaCDT(IniciaCDTRequest request)
    {
        try
        {
            // This module is built from the request's empresa and revenda, unlike the shared field
            // instance.
            OfiCdtModulo nos = new OfiCdtModulo(request.Empresa, request.Revenda);
            
            // The filial's Bandeira comes from the Marca of a GerRevendaModulo constructed with
            // the same empresa and revenda pair.
            IniciaCDTBeltaroModel req = new ()
            {
                Filial = new FilialBeltaroModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Bandeira = new GerRevendaModulo(request.Empresa, request.Revenda).Marca
                },
                CodigoMecanico = request.Mecanico,
                DataProcessamento = request.DataProcessamento.ToString(),
                NroOs = request.NroOs,
                NroLancamento = request.NroLancamento,
                DataInicioCDT = new DateTime(request.DataInicioCDT.Year, request.DataInicioCDT.Month, request.DataInicioCDT.Day, request.DataInicioCDT.Hour, request.DataInicioCDT.Minute, 0, DateTimeKind.Local),
                ExibeServicosSemAgendamento = (request.ExibeServicosSemAgendamento ?? 'S') == 'S' ? 'S' : 'N'
            };
            
            var ret = nos.IniciaCDT(req);

            // A null or empty return from the module means it sent no message, so a fixed success
            // text is used. Any non-empty text is passed back with 200.
            if (string.IsNullOrEmpty(ret))
            {
                ret = "Lançamento CDT iniciado com sucesso!";
            }

            return Ok(ret);
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("EncerraCDT")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> EncerraCDT(EncerraCDTRequest request)
    {
        try
        {
            OfiCdtModulo nos = new OfiCdtModulo(request.Empresa, request.Revenda);
            
            // This model is built the same way as the one in IniciaCDT. It adds CodigoUsuario from
            // UsuarioLogado and sends fixed values for ManterAberto and Motivo instead of request
            // fields.
            EncerraCDTBeltaroModel req = new ()
            {
                Filial = new FilialBeltaroModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Bandeira = new GerRevendaModulo(request.Empresa, request.Revenda).Marca
                },
                CodigoMecanico = request.Mecanico,
                DataProcessamento = request.DataProcessamento.ToString(),
                NroOs = request.NroOs,
                NroLancamento = request.NroLancamento,
                CodigoUsuario = request.UsuarioLogado,
                DataFimCDT = new DateTime(request.DataFimCDT.Year, request.DataFimCDT.Month, request.DataFimCDT.Day, request.DataFimCDT.Hour, request.DataFimCDT.Minute, 0, DateTimeKind.Local),
                ManterAberto = "N",
                Motivo = ""
            };
            
            var ret = nos.EncerraCDT(req);

            // As in IniciaCDT, a null or empty module result is replaced by a fixed success
            // message.
            if (string.IsNullOrEmpty(ret))
            {
                ret = "Lançamento CDT encerrado com sucesso!";
            }

            return Ok(ret);
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    /// <summary>
    /// The leading "/" makes this route absolute, so it is not under "LancamentoCDT". The route
    /// parameters bind by name to the capitalised Empresa and Revenda arguments.
    /// </summary>
    [HttpGet("/Oficina/CDT/ObterMotivoParalizarCDT/{Empresa}/{Revenda}")]
    [ProducesResponseType(200, Type = typeof(List<GerMotivoContatoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<GerMotivoContatoModel>> ObterMotivoParalizarCDT(int Empresa, int Revenda)
    {
        try
        {
            var result = new GerMotivoModulo().SelecionarMotivoContato(Empresa, Revenda);
            // The whole result is serialized into the log after each successful call, together
            // with the URL and the filial values.
            CNPUtils.GravaLogRequest(HttpContext.Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", JsonConvert.SerializeObject(result));
            return Ok(result);
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            // On failure, the log gets null as the input and the exception message as the output.
            // The response still comes from the mapped result.
            CNPUtils.GravaLogRequest(HttpContext.Request.GetDisplayUrl(), null, ex.Message);
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("LancarCDT")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> LancarCDT(LancaCDTRequestModel request)
    {
        try
        {
            // Empresa and Revenda only choose how the module is constructed. Only
            // request.Lancamento is passed to LancaCDT.
            OfiCdtModulo nos = new OfiCdtModulo(request.Empresa, request.Revenda);
            var result = nos.LancaCDT(request.Lancamento);
            // The full request and result are serialized for the log on success.
            CNPUtils.GravaLogRequest(HttpContext.Request.GetDisplayUrl(), 
                                                                            JsonConvert.SerializeObject(request), 
                                                                            JsonConvert.SerializeObject(result));
            return Ok(result);
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            // On failure, the full request is logged with the mapped result's ToString text.
            CNPUtils.GravaLogRequest(HttpContext.Request.GetDisplayUrl(), JsonConvert.SerializeObject(request), ret.ToString());
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("IniciaModalCdt")]
    [ProducesResponseType(200, Type = typeof(DadosModalInicioCdt))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<DadosModalInicioCdt> IniciaModalCdt(ValidacoesIniciaCdt request)
    {
        try
        {
            // This call goes to the shared OfiCdtModulo instance. Validation failures can only
            // reach the client as statuses produced by the exception mapping.
            return Ok(ofiCDTModulo.IniciaModalCdt(request));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("EncerraModalCdt")]
    [ProducesResponseType(200, Type = typeof(DadosModalEncerrarCdt))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<DadosModalEncerrarCdt> EncerrarModalCdt(ValidacoesEncerraCdt request)
    {
        try
        {
            return Ok(ofiCDTModulo.EncerrarModalCdt(request));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [AcceptVerbs("POST")]
    [Route("SelRegistroSecao")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroSecao([FromBody] OfiSecaoSelRegistro pFiltro)
    {
        try
        {
            // A new OfiSecaoModulo is created for each call. The filter is read explicitly from
            // the request body.
            return Ok(new OfiSecaoModulo().SelRegistroSecao(pFiltro));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("SelRegistroTipoServico")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroTipoServico([FromBody] OfiTipoServicoClienteSelRegistro filtro)
    {
        try
        {
            return Ok(new OfiTipoServicoModulo().SelRegistroTipoServico(filtro));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("SelRegistroParalizacao")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroParalizacao([FromBody]GerMotivoSelRegistro pFiltro)
    {
        try
        {
            // SelRegistroParalizacao is called on the type, so no GerMotivoModulo instance is
            // created here.
            return Ok(GerMotivoModulo.SelRegistroParalizacao(pFiltro));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    /// <summary>
    /// A 208 response carrying a dialog confirmation model is declared. This action returns Ok only
    /// on success, so any other status, 208 included, can only come from the exception mapping in
    /// the catch.
    /// </summary>
    [HttpPost("BtnOkInicioCdt")]
    [ProducesResponseType(200, Type = typeof(BtnOkInicioCdtResult))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<BtnOkInicioCdtResult> BtnOkInicioCdt(BtnOkInicioCdtRequest request)
    {
        try
        {
            return Ok(ofiCDTModulo.BtnOkInicioCdt(request));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    /// <summary>
    /// This takes the same request type as BtnOkInicioCdt but declares no 208 response.
    /// </summary>
    [HttpPost("BtnOkInicioCdtFinal")]
    [ProducesResponseType(200, Type = typeof(BtnOkInicioCdtResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<BtnOkInicioCdtResult> BtnOkInicioCdtFinal(BtnOkInicioCdtRequest request)
    {
        try
        {
            return Ok(ofiCDTModulo.BtnOkInicioCdtFinal(request));
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("BotaoEncerrarModalCdt")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(209, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> BotaoEncerrarModalCdt(BotaoEncerrarModalCdt request)
    {
        try
        {
            // The module call's return value is not used. Success always answers with the fixed
            // text below.
            ofiCDTModulo.BotaoEncerrarModalCdt(request);
            return Ok("Operação realizada com sucesso.");
        }
        catch (Exception ex)
        {
            // Declared statuses other than 200, including 208 and 209, can only arrive through
            // this mapping, because the try block returns nothing else.
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    
    [HttpPost("BotaoEncerrarModalCdtFinal")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> BotaoEncerrarModalCdtFinal(BotaoEncerrarModalCdt request)
    {
        try
        {
            // Like BotaoEncerrarModalCdt, this sends a fixed success text and declares only 200
            // and 500.
            ofiCDTModulo.BotaoEncerrarModalCdtFinal(request);
            return Ok("Operação realizada com sucesso.");
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }

    /// <summary>
    /// This action has no try/catch, so exceptions are not mapped here and leave the method. The
    /// returned list converts implicitly to ActionResult and is sent as the response body. The char
    /// argument is passed as a fixed literal.
    /// </summary>
    [HttpGetBeltaro("ObterMotivosParadaServicoCdt/{Empresa}/{Revenda}", StatusCodes.Status412PreconditionFailed, StatusCodes.Status503ServiceUnavailable)]
    public ActionResult<List<GerMotivoContatoModel>> ObterMotivosParadaServicoCdt(int Empresa, int Revenda)
          => new GerMotivoModulo().ObterListaGerMotivoTipoMotivo(Empresa, Revenda, '!');

    /// <summary>
    /// The module's string converts implicitly to ActionResult&lt;string&gt;. As above, no local
    /// exception mapping applies.
    /// </summary>
    [HttpPostBeltaro("LancaCdt", StatusCodes.Status412PreconditionFailed, StatusCodes.Status503ServiceUnavailable)]
    public ActionResult<string> LancaCdtSimples(LancaCdtSimplesRequestModel request) =>
        ofiCDTModulo.LancaCdtSimples(request);

    [HttpGetBeltaro("ObterInputsVisiveis/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(LancamentoCdtInputsVisiveisResponse))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<LancamentoCdtInputsVisiveisResponse> ObterInputsVisiveis(int empresa, int revenda)
    {
        try
        {
            // The module builds the whole response object from the filial values alone.
            var retorno = lancamentoCDTModulo.ObterInputsVisiveis(empresa, revenda);
            return Ok(retorno);
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }

    [HttpGetBeltaro("ObterDadosSelecaoServico/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(ObterDadosSelecaoServicoResponse))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<ObterDadosSelecaoServicoResponse> ObterDadosSelecaoServico(int empresa, int revenda, [FromQuery] int? nroOs)
    {
        try
        {
            // nroOs comes from the query string rather than the route, and is null when the
            // parameter is absent.
            var retorno = lancamentoCDTModulo.ObterDadosSelecaoServico(empresa, revenda, nroOs);
            return Ok(retorno);
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
    [HttpPost("AtualizaServico")]
    [ProducesResponseType(204, Type = typeof(NoContentResult))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult AtualizaServico(AtualizaServicoRequest request)
    {
        try
        {
            // The module's work is the only effect, and success returns 204 with no body.
            lancamentoCDTModulo.AtualizaServico(request);
            return NoContent();
        }
        catch (Exception ex)
        {
            var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(ret.StatusCode ?? 500, ret.Value);
        }
    }
}
