/*
 * Exposes HTTP endpoints to read, insert, alter and delete markup price rounding records for a
 * company, each delegating to one module object held in a field. Exceptions thrown inside the try
 * blocks become HTTP 400 responses whose body is the list of user messages built by the connection
 * singleton. Alter and delete first pass the company and code to VerificaBanco and answer 400
 * without calling the module when it returns false.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros;

[Route("Pecas/Cadastros/ArredondamentoPrecoMarkup")]
[ApiController]
public class PecArredondamentoPrecoMarkupController : ControllerBase
{
    /// <summary>
    /// ASP.NET Core creates a new controller per request by default, so each request gets its own
    /// module instance.
    /// </summary>
    PecArredondamentoPrecoMarkupModulo modulo = new PecArredondamentoPrecoMarkupModulo();

    [AcceptVerbs("GET")]
    [Route("ArredondamentoPrecoMarkup/{empresa}")]
    public ActionResult<PecArredondamentoPrecoMarkupModel> GetArredondamentoPrecoMarkup(int empresa)
    {
        try
        {
            return Ok(modulo.GetArredondamentoPrecoMarkup(empresa));
        }
        catch (Exception ex)
        {
            // The empty second argument is passed as is; the returned list becomes the 400 body.
            List<string> mensagensUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, mensagensUsuario);
        }
    }

    [AcceptVerbs("POST")]
    [Route("InserirArredondamentoPrecoMarkup")]
    public ActionResult PostArredondamentoPrecoMarkup(PecArredondamentoPrecoMarkupModel model)
    {
        try
        {
            modulo.PostPecArredondamentoPrecoMarkup(model);
            return Ok("Arredondamento para formar Preço Markup inserido(a) com sucesso!");
        }
        catch (Exception ex)
        {
            List<string> mensagensUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, mensagensUsuario);
        }
    }

    [AcceptVerbs("PUT")]
    [Route("AlterarArredondamentoPrecoMarkup/{empresa}/{codArredondamentoMarkup}")]
    public ActionResult PutArredondamentoPrecoMarkup(PecArredondamentoPrecoMarkupModel model, int empresa, decimal codArredondamentoMarkup)
    {
        // A false result gets a plain-text 400 naming the code rather than the message list used
        // for module failures.
        bool retorno = modulo.VerificaBanco(empresa, codArredondamentoMarkup);
        if (retorno == false)
        {
            return StatusCode(400, $"Erro ao identificar o campo Código {codArredondamentoMarkup}");
        }

        try
        {
            modulo.PutPecArredondamentoPrecoMarkup(model, empresa, codArredondamentoMarkup);
            return Ok("Arredondamento para formar Preço Markup alterado com sucesso!");
        }
        catch (Exception ex)
        {
            List<string> mensagensUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, mensagensUsuario);
        }
    }

    [AcceptVerbs("DELETE")]
    [Route("DeletarArredondamentoPrecoMarkup/{empresa}/{codArredondamentoMarkup}")]
    public ActionResult DeleteArredondamentoPrecoMarkup(int empresa, decimal codArredondamentoMarkup)
    {
        // The same check as the alter endpoint guards the delete.
        bool retorno = modulo.VerificaBanco(empresa, codArredondamentoMarkup);
        if (retorno == false)
        {
            return StatusCode(400, $"Erro ao identificar o campo Código {codArredondamentoMarkup}");
        }

        try
        {
            modulo.DeletePecArredondamentoPrecoMarkup(empresa, codArredondamentoMarkup);
            return Ok("Arredondamento para formar Preço Markup excluído(s) com sucesso!");
        }
        catch (Exception ex)
        {
            List<string> mensagensUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, mensagensUsuario);
        }
    }

}
