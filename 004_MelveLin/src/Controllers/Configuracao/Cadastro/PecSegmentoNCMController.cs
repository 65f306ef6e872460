/*
 * Serves create, read, update and delete over HTTP for NCM segment records through one
 * PecSegmentoNCMModulo per controller instance. Reads return the module's data, and writes return
 * a fixed confirmation text built from grupoMensagem. Update and delete first call VerificaBanco
 * with the code and description and go on only when it returns true. Every caught exception
 * becomes a 400 carrying the text from Conexao's RetornaMensagemUsuario.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;

namespace MelveLin.Controllers.Configuracao.Cadastro;

[Route("Configuracao/Cadastros")]
[ApiController]
public class PecSegmentoNCMController : ControllerBase
{
    /// <summary>
    /// This is the prefix of the success texts, e.g. "Segment NCM inserido(a) com sucesso!" with
    /// the actual constant value in front.
    /// </summary>
    private const string grupoMensagem = "Segmento NCM";
    private PecSegmentoNCMModulo modulo = new PecSegmentoNCMModulo();
    [HttpGet]
    [Route("PecSegmentoNCM")]
    public ActionResult<PecSegmentoNCMModel> GetPecSegmentoNCM()
    {
        try
        {
            return Ok(modulo.GetPecSegmentoNCM());
        }
        catch (Exception ex)
        {
            // Failures here always map to 400 whatever the exception type, with the text
            // RetornaMensagemUsuario builds from the exception and an empty second argument.
            var erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, erro);
        }
    }

    [HttpPost]
    [Route("InserirPecSegmentoNCM")]
    public ActionResult PostPecSegmentoNCM(PecSegmentoNCMModel model)
    {
        try
        {
            modulo.PostPecSegmentoNCM(model);
            return Ok($"{grupoMensagem} inserido(a) com sucesso!");
        }
        catch (Exception ex)
        {
            var erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, erro);
        }
    }

    [HttpPut]
    [Route("AlterarPecSegmentoNCM/{codSegmentoNCM}/{descricaoSegmentoNCM}")]
    public ActionResult PutPecSegmentoNCM(PecSegmentoNCMModel model, int codSegmentoNCM, string descricaoSegmentoNCM)
    {
        // The check runs before the try, so a false result answers 400 naming the code and
        // PutPecSegmentoNCM is never called. The code and description come from the route, e.g.
        // AlterarPecSegmentoNCM/12/Motor, and the model comes from the body.
        if (!modulo.VerificaBanco(codSegmentoNCM, descricaoSegmentoNCM))
        {
            return StatusCode(400, $"Erro ao identificar o campo Código {codSegmentoNCM}");
        }
        try
        {
            modulo.PutPecSegmentoNCM(model, codSegmentoNCM, descricaoSegmentoNCM);
            return Ok($"{grupoMensagem} alterado com sucesso!");
        }
        catch (Exception ex)
        {
            var erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, erro);
        }
    }

    [HttpDelete]
    [Route("DeletarPecSegmentoNCM/{codSegmentoNCM}/{descricaoSegmentoNCM}")]
    public ActionResult DeletePecSegmentoNCM(int codSegmentoNCM, string descricaoSegmentoNCM)
    {
        // Delete uses the same pre-check, so nothing is removed when VerificaBanco returns false.
        if (!modulo.VerificaBanco(codSegmentoNCM, descricaoSegmentoNCM))
        {
            return StatusCode(400, $"Erro ao identificar o campo Código {codSegmentoNCM}");
        }
        try
        {
            modulo.DeletePecSegmentoNCM(codSegmentoNCM, descricaoSegmentoNCM);
            return Ok($"{grupoMensagem} excluído(s) com sucesso!");
        }
        catch (Exception ex)
        {
            var erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
            return StatusCode(400, erro);
        }
    }
}
