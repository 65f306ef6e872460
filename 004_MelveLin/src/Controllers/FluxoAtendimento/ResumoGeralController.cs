/*
 * Exposes the summary report operations as POST endpoints under faa/ResumoGeral, each a thin
 * wrapper around one shared ResumoGeralModulo instance. Every action passes its bound request
 * straight to a module method and returns that result with status 200. Any exception from the
 * module goes to ExceptionManager.RetornaMensagemDeErro, whose ObjectResult supplies the response
 * status and body, with 500 used when it carries no status. The ProducesResponseType attributes
 * only describe the API; the code here sets no status itself besides 200 and the fallback 500.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento;

/// <summary>
/// Classe para gerar resumo geral (antigo gerencial)
/// </summary>
[Route("faa/ResumoGeral")]
[ApiController]
public class ResumoGeralController : ControllerBase
{
    /// <summary>
    /// Created once per controller instance. ASP.NET Core normally builds a new controller for each
    /// request, so module state held through this field does not carry over between requests.
    /// </summary>
    private readonly ResumoGeralModulo Modulo = new();

    /// <summary>
    /// Builds the general summary at faa/ResumoGeral/ResumoGeral. Like ObterAtendimento and
    /// ObterFluxoLoja, it takes the full ResumoGerencialInputModel rather than the base input
    /// model.
    /// </summary>
    [HttpPost]
    [Route("ResumoGeral")]
    [ProducesResponseType(typeof(RetornoConsultaResumoModel), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<RetornoConsultaResumoModel> GeraResumoGerencial([FromBody] ResumoGerencialInputModel dados)
    {
        // Only the module call is inside the try; the 200 result is serialized later in the
        // pipeline, outside this handler.
        try
        {
            return Ok(Modulo.FazerResumo(dados));
        }
        catch (Exception ex)
        {
            // Turning the exception into a response is left entirely to ExceptionManager; this
            // controller adds nothing of its own to the body.
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            // ObjectResult.StatusCode is nullable. A result carrying 412 is returned as 412, while
            // one with null falls back to 500 Internal Server Error.
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }

    /// <summary>
    /// Procura veículo com a propriedade selecionado marcada.
    /// </summary>
    [HttpPost]
    [Route("ProcuraVeiculos")]
    [ProducesResponseType(typeof(List<ProcurarVeiculosModel>), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<List<ProcurarVeiculosModel>> ProcuraVeiculo([FromBody] ResumoGerencialInputBaseModel dados)
    {
        try
        {
            // The module's list is returned unchanged, so an empty list is still a 200 response.
            return Ok(Modulo.ProcuraVeiculo(dados));
        }
        catch (Exception ex)
        {
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }

    /// <summary>
    /// Fatura veículo.
    /// </summary>
    [HttpPost]
    [Route("VendaVeiculo")]
    [ProducesResponseType(typeof(List<VendaVeiculosModel>), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<List<VendaVeiculosModel>> VendaVeiculo([FromBody] ResumoGerencialInputBaseModel dados)
    {
        try
        {
            // Same pattern as ProcuraVeiculo: the base input goes in, the module result comes back
            // as 200, and errors are mapped as above.
            return Ok(Modulo.VendaVeiculo(dados));
        }
        catch (Exception ex)
        {
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }

    /// <summary>
    /// Fatura veículo.
    /// </summary>
    [HttpPost]
    [Route("VendaFaturamento/{novoUsado}")]
    [ProducesResponseType(typeof(List<VendaFaturamentoModel>), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<List<VendaFaturamentoModel>> VendasFaturamento([FromBody] ResumoGerencialInputBaseModel dados,
                                                                       string novoUsado)
    {
        try
        {
            // novoUsado is taken from the last route segment and forwarded as-is, with no check
            // here. For example, POST faa/ResumoGeral/VendaFaturamento/N passes "N".
            return Ok(Modulo.VendaFaturamento(dados, novoUsado));
        }
        catch (Exception ex)
        {
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }

    /// <summary>
    /// Reprova Best Drive não realizado.
    /// </summary>
    [HttpPost]
    [Route("BestDriveNaoRealizado")]
    [ProducesResponseType(typeof(List<BestDriveModel>), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<List<BestDriveModel>> BestDriveNaoRealizado([FromBody] ResumoGerencialInputBaseModel dados)
    {
        try
        {
            // Whatever the module returns for the Best Drive rejection is sent back as 200.
            return Ok(Modulo.BestDriveNaoRealizado(dados));
        }
        catch (Exception ex)
        {
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }

    /// <summary>
    /// Retorna valores de Atendimentos por data inicial e final.
    /// </summary>
    [HttpPost]
    [Route("ObterAtendimento")]
    [ProducesResponseType(typeof(AtendimentoTotalModel), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<AtendimentoTotalModel> ObterAtendimento([FromBody] ResumoGerencialInputModel dados)
    {
        try
        {
            // The action name and the module method name (FazerAtendimentos) differ, so searching
            // for one will not find the other.
            return Ok(Modulo.FazerAtendimentos(dados));
        }
        catch (Exception ex)
        {
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }

    /// <summary>
    /// Retorna o fluxo da loja.
    /// </summary>
    [HttpPost]
    [Route("ObterFluxoLoja")]
    [ProducesResponseType(typeof(FluxoLojaModel), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<FluxoLojaModel> ObterFluxoLoja(int? usuario, [FromBody] ResumoGerencialInputModel dados)
    {
        try
        {
            // usuario is a nullable simple type with no binding attribute, so under ApiController
            // it is read from the query string (for example ?usuario=15). It stays null when
            // absent, and both values reach the module unchanged.
            return Ok(Modulo.ObterFluxoLoja(usuario, dados));
        }
        catch (Exception ex)
        {
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }

    /// <summary>
    /// Gera o relatório PSI.
    /// </summary>
    [HttpPost]
    [Route("RelatórioPSI")]
    [ProducesResponseType(typeof(FluxoLojaModel), 200)]
    [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<FluxoLojaModel> RelatorioPSI([FromBody] ResumoGerencialInputBaseModel dados)
    {
        try
        {
            // The route segment RelatórioPSI contains a non-ASCII character, so clients must send
            // it percent-encoded; the C# action name itself is ASCII.
            return Ok(Modulo.RelatorioPsi(dados));
        }
        catch (Exception ex)
        {
            ObjectResult mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError,
                              mensagemRetorno.Value);
        }
    }
}
