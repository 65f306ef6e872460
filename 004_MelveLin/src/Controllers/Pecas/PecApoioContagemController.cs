/*
 * Serves the inventory count support endpoints under Pecas/Inventario/Listagens/ApoioContagem: a
 * configuration per user, a list filtered by a PecParametrosApoioContagem body, and a PDF report
 * built from the same parameter type. The first two call the PecApoioContagemModulo field. The
 * report builds its own PecRelatorioApoioContagemModulo from the parameters and the user. All
 * three convert exceptions through ExceptionManager, with 500 as the fallback.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas;

[Route("Pecas/Inventario/Listagens/ApoioContagem")]
[ApiController]
public class PecApoioContagemController : ControllerBase
{
    private const string rota = "Pecas/Inventario/Listagens/ApoioContagem";

    private readonly PecApoioContagemModulo modulo = new();

    [AcceptVerbs("GET")]
    [Route("Configuracao/{usuario}")]
    [ProducesResponseType(200, Type = typeof(PecConfiguracaoApoioContagem))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecConfiguracaoApoioContagem> ObterConfiguracao(int usuario)
    {
        try
        {
            // Only usuario selects the configuration here; no empresa or revenda is involved.
            return Ok(modulo.ObterConfiguracao(usuario));
        }
        catch (Exception ex)
        {
            var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("")]
    [ProducesResponseType(200, Type = typeof(List<PecApoioContagemModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PecApoioContagemModel>> ObterListaApoioContagem(PecParametrosApoioContagem parametros)
    {
        try
        {
            return Ok(modulo.ObterListaApoioContagem(parametros));
        }
        catch (Exception ex)
        {
            var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("ImprimirRelatorio/{usuario}")]
    [ProducesResponseType(200, Type = typeof(byte[]))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<byte[]> ImprimirRelatorioApoioContagem(PecParametrosApoioContagem parametros, int usuario)
    {
        try
        {
            // The report module takes the parameters and user in its constructor, and
            // GeraRelatorio returns the bytes sent as the file body. A new instance is made per
            // request.
            var Doc = new PecRelatorioApoioContagemModulo(parametros, usuario).GeraRelatorio();
            // The format string starts with a literal hyphen. For usuario 7 the name is
            // RelatorioApoioContagem-7-yyyyMMdd-HHmmss.pdf with the server's local date and time
            // filled in. File sets the application/pdf content type and the download name.
            var t = File(Doc, "application/pdf", $"RelatorioApoioContagem-{usuario}{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            return t;
        }
        catch (Exception ex)
        {
            var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }
}
