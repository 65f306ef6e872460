/*
 * Exposes HTTP endpoints to read, insert, alter and delete bank transaction records identified by
 * empresa, revenda and transacao, passing each call to a FinTransacaoModulo instance. Alter and
 * delete first ask VerificaBanco whether the record exists and stop with a 400 message naming the
 * code if it does not. Every failure path, including caught exceptions converted to user messages
 * through the Conexao singleton, answers with status 400.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/Cadastros")]
    [ApiController]
    public class FinTransacaoController : ControllerBase
    {
        /// <summary>
        /// A new module comes with each controller instance, and ASP.NET Core creates a controller
        /// per request by default.
        /// </summary>
        FinTransacaoModulo modulo = new FinTransacaoModulo();

        [HttpGet]
        [Route("FinTransacao/{empresa}/{revenda}")]
        public ActionResult<FinTransacaoModel> GetFinTransacao(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetFinTransacao(empresa, revenda));
            }
            catch (System.Exception e)
            {
                // The exception becomes a list of user-facing messages sent as the body, so
                // server-side failures also reach the client as 400.
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpPost]
        [Route("InserirFinTransacao")]
        public ActionResult PostFinTransacao(FinTransacaoModel model)
        {
            try
            {
                modulo.PostFinTransacao(model);
                // The message is a fixed text and does not depend on the inserted model.
                return Ok($"{"Transação Bancária"} inserido(a) com sucesso!");
            }
            catch (System.Exception e)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpPut]
        [Route("AlterarFinTransacao/{empresa}/{revenda}/{transacao}")]
        public ActionResult PutFinTransacao(FinTransacaoModel model, int empresa, int revenda, int transacao)
        {
            // This check is outside the try, so an exception thrown by VerificaBanco is not turned
            // into the 400 message list.
            if (!modulo.VerificaBanco(empresa, revenda, transacao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {transacao}");
            }

            try
            {
                modulo.PutFinTransacao(model, empresa, revenda, transacao);
                return Ok($"{"Transação Bancária"} alterado com sucesso!");
            }
            catch (System.Exception e)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpDelete]
        [Route("DeletarFinTransacao/{empresa}/{revenda}/{transacao}")]
        public ActionResult DeleteFinTransacao(int empresa, int revenda, int transacao)
        {
            if (!modulo.VerificaBanco(empresa, revenda, transacao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {transacao}");
            }

            try
            {
                modulo.DeleteFinTransacao(empresa, revenda, transacao);
                return Ok($"{"Transação Bancária"} excluído(s) com sucesso!");
            }
            catch (System.Exception e)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }
    }
}
