/*
 * Serves the inventory count change endpoints under Pecas/Inventario/Manutencao/AlteracaoContagem.
 * There are four: a GET for configuration, a POST that lists counts from a parameter object, and a
 * GET and a PUT on one stock item addressed by empresa, revenda, usuario and itemEstoque. All four
 * call the single PecAltContagemInventarioModulo field. Each converts exceptions through
 * ExceptionManager, using 500 when no status code is given.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas;

[Route("Pecas/Inventario/Manutencao/AlteracaoContagem")]
[ApiController]
public class PecAltContagemInventarioController : ControllerBase
{
    private const string rota = "Pecas/Inventario/Manutencao/AlteracaoContagem";

    /// <summary>
    /// The controller instance creates this module, so under default controller activation each
    /// request gets its own.
    /// </summary>
    private readonly PecAltContagemInventarioModulo modulo = new();

    [AcceptVerbs("GET")]
    [Route("Configuracao/{empresa}/{revenda}/{usuario}")]
    [ProducesResponseType(200, Type = typeof(PecConfiguracaosAltContagemInventarioModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecConfiguracaosAltContagemInventarioModel> ObterConfiguracao(int empresa, int revenda, int usuario)
    {
        try
        {
            return Ok(modulo.ObterConfiguracao(empresa, revenda, usuario));
        }
        catch (Exception ex)
        {
            var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("")]
    [ProducesResponseType(200, Type = typeof(List<PecAltContagemInventarioModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PecAltContagemInventarioModel>> ObterListAltContagemInventario(PecParametrosAltContagemInventarioModel parametros)
    {
        try
        {
            return Ok(modulo.ObterListAltContagemInventario(parametros));
        }
        catch (Exception ex)
        {
            var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [AcceptVerbs("GET")]
    [Route("{empresa}/{revenda}/{usuario}/{itemEstoque}")]
    [ProducesResponseType(200, Type = typeof(PecAltContagemInventarioItemModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecAltContagemInventarioItemModel> ObterAltContagemInventario(int empresa, int revenda, int usuario, int itemEstoque)
    {
        try
        {
            return Ok(modulo.ObterAltContagemInventario(empresa,revenda,usuario,itemEstoque));
        }
        catch (Exception ex)
        {
            var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [AcceptVerbs("PUT")]
    [Route("{empresa}/{revenda}/{usuario}/{itemEstoque}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AlterarContagemInventario(int empresa, int revenda, int usuario, int itemEstoque, PecPutAltContagemInventarioModel contagemInventario)
    {
        try
        {
            // Any value the module returns is not used. The action relies only on the call
            // finishing without an exception.
            modulo.AlterarContagemInventario(empresa, revenda, usuario,itemEstoque, contagemInventario);
            // Success returns a 200 with no body, even though the action is typed as string.
            return Ok();
        }
        catch (Exception ex)
        {
            var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }
}
