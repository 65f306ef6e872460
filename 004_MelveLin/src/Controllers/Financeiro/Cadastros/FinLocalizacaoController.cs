/*
 * Serves financial location records through a GET that returns the module's data, a POST insert,
 * and PUT and DELETE actions keyed by a Localizacao code from the path. Before attempting any
 * change, PUT and DELETE ask the module's VerificaBanco whether the code can be identified, and
 * they stop with a 400 if it cannot. Every failure answers 400, whether it comes from that check
 * or from a thrown exception. Exceptions are converted to a message by RetornaMensagemUsuario on
 * the Conexao instance.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data.SqlClient;
using System;
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/Cadastros/FinLocalizacao")]
    [ApiController]
    public class FinLocalizacaoController : ControllerBase
    {
        private FinLocalizacaoModulo modulo = new FinLocalizacaoModulo();

        [AcceptVerbs("GET")]
        [Route("GetMntLocalizacao")]
        public ActionResult<FinLocalizacaoModel> GetMntLocalizacao()
        {
            try
            {
                return Ok(modulo.GetFinMntLocalizacao());
            }
            catch (Exception e)
            {
                var Erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostMntLocalizacao")]
        public ActionResult PostMntLocalizacao(FinLocalizacaoModel model)
        {
            try
            {
                modulo.PostFinLocalizacao(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Localização Financeira"));
            }
            catch (Exception e)
            {
                var Erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutMntLocalizacao/{Localizacao}")]
        public ActionResult PutMntLocalizacao(FinLocalizacaoModel model, int Localizacao)
        {

            // This check runs outside the try block below, so the catch only covers the update
            // itself. For a code 7 that fails the check, the reply is 400 with "Erro ao
            // identificar o campo Código 7".
            if (!modulo.VerificaBanco(Localizacao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {Localizacao}");
            }

            try
            {
                modulo.PutFinLocalizacao(model, Localizacao);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Localização Financeira"));
            }
            catch (Exception e)
            {
                var Erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteMntLocalizacao/{Localizacao}")]
        public ActionResult DeleteMntLocalizacao(int Localizacao)
        {

            // Uses the same pre-check as the PUT action, so a code the module cannot identify is
            // rejected before DeleteFinLocalizacao is called.
            if (!modulo.VerificaBanco(Localizacao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {Localizacao}");
            }

            try
            {
                modulo.DeleteFinLocalizacao(Localizacao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Localização Financeira"));
            }
            catch (Exception e)
            {
                var Erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erro);
            }
        }
    }
}
