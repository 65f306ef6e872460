/*
 * Serves quotations for parts: a list per empresa and revenda, fetching one record by identifier,
 * creating, changing and deleting records, a SelRegistro selection and a filtered query. Every
 * action forwards to the PecCotacaoModulo created with the controller and wraps its result in 200.
 * Any exception goes through ExceptionManager, whose error model supplies the reply status, 500
 * when it has none, and the body. The 412 responses declared on several actions can only come from
 * that model, since no action sets that status itself.
 */
using MelveLin.DTO.Models.Pecas.Cotacao;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros;

[Route("Pecas/Cadastro/PecCotacao")]
[ApiController]
public class PecCotacaoController : ControllerBase
{
    /// <summary>
    /// Target-typed new builds the module together with each controller instance.
    /// </summary>
    private readonly PecCotacaoModulo modulo = new();

    [HttpGet("Lista/{Empresa}/{Revenda}")]
    [ProducesResponseType(typeof(List<PecCotacaoModel>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<List<PecCotacaoModel>> ListaRegistrosPecCotacao(int Empresa, int Revenda)
    {
        try
        {
            // Only Empresa and Revenda come from the route; the third argument is always null from
            // this action.
            return Ok(modulo.ObterListaPecCotacao(Empresa, Revenda, null));
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            // The status comes from the error model, falling back to 500 when it holds none, and
            // its Value is the body.
            return StatusCode(mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value);
        }
    }

    /// <summary>
    /// Fetching uses POST so the identifier arrives as a PecCotacaoBaseModel body instead of route
    /// segments.
    /// </summary>
    [HttpPost("ObtemRegistro")]
    [ProducesResponseType(typeof(PecCotacaoModel), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<PecCotacaoModel> ObtemRegistroPecCotacao(PecCotacaoBaseModel Identificador)
    {
        try
        {
            return Ok(modulo.ObterRegistroPecCotacao(Identificador));
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value);
        }
    }

    [HttpPost("CriaRegistro")]
    [ProducesResponseType(typeof(MensagemInclusaoCotacao), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<MensagemInclusaoCotacao> CriaRegistroPecCotacao(PecCotacaoModel Registro)
    {
        try
        {
            // The reply is the MensagemInclusaoCotacao the module returns, not a fixed text built
            // in this controller.
            return Ok(modulo.CriaRegistroPecCotacao(Registro));
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value);
        }
    }

    [HttpPost("SelRegistroPecCotacao")]
    [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<SelRegistro> SelRegistroPecCotacao(SelRegistroPecCotacaoModel pFiltro)
    {
        try
        {
            // Unlike the lookups in the category controller, execute() is not called here; the
            // module's return value is passed back as it is.
            return Ok(modulo.SelRegistroPecCotacao(pFiltro));
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value);
        }
    }

    [HttpPut("AlteraRegistro")]
    [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<string> AlteraRegistroPecCotacao(PecCotacaoEstruturaUpdateModel Registro)
    {
        try
        {
            // The update body is split in two: NovosDadosRegistro carries the new values and
            // IdentificadorRegistro the key of the stored record, passed to the module in that
            // order.
            return Ok(modulo.AlteraRegistroPecCotacao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value);
        }
    }

    [HttpDelete("ExcluiRegistroPecCotacao/{Empresa}/{Revenda}/{Cotacao}")]
    [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<string> ExcluiRegistroPecCotacao(int Empresa, int Revenda, int Cotacao)
    {
        try
        {
            // The success body is the string the module returns for the three route keys.
            return Ok(modulo.ExcluiRegistroPecCotacao(Empresa, Revenda, Cotacao));
        }
        catch (Exception e)
        {
            var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(mensagem.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                mensagem.Value);
        }
    }

    /// <summary>
    /// The route ConsultaPecContacao differs from the method name ConsultaPecCotacao, and clients
    /// must call the route as written.
    /// </summary>
    [HttpPost]
    [Route("ConsultaPecContacao")]
    [ProducesResponseType(typeof(List<ConsultaPecCotacaoResponse>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<List<ConsultaPecCotacaoResponse>> ConsultaPecCotacao(ConsultaPecContacaoRequest request)
    {
        try
        {
            return Ok(modulo.ConsultaPecCotacao(request));
        }
        catch (Exception e)
        {

            // Same error path as the other actions, here with a local named message.
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

            return StatusCode(
                message.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                message.Value
            );
        }
    }
}
