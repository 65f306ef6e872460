/*
 * Handles create, read, update and delete of FinGrupoModel records under
 * Financeiro/Cadastros/FinGrupo through FinGrupoModulo. Update and delete first call VerificaBanco
 * with empresa, revenda and grupo, and answer 400 without touching the record when it returns
 * false. Errors are turned into a list of user messages by
 * Conexao.GetInstance().RetornaMensagemUsuario and always sent with status 400.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/Cadastros/FinGrupo")]
    [ApiController]
    public class FinGrupoController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance and shared by all actions of that instance.
        /// </summary>
        FinGrupoModulo modulo = new FinGrupoModulo();

        /// <summary>
        /// Full path is Financeiro/Cadastros/FinGrupo/FinGrupo/{empresa}/{revenda}.
        /// </summary>
        [HttpGet("FinGrupo/{empresa}/{revenda}")]
        public ActionResult<FinGrupoModel> GetGrupo(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetFinGrupo(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> Erros = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                // Every failure maps to 400 here; this controller never answers 500 from its catch
                // blocks.
                return StatusCode(400, Erros);
            }
        }

        [HttpPost]
        [Route("InserirFinGrupo")]
        public ActionResult PostGrupo(FinGrupoModel model)
        {
            try
            {
                modulo.PostFinGrupo(model);
                // Formats to "Grupo Bancário inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Grupo Bancário"));
            }
            catch (Exception e)
            {
                List<string> Erros = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erros);
            }
        }

        [HttpPut]
        [Route("AlterarFinGrupo/{empresa}/{revenda}/{grupo}")]
        public ActionResult PutGrupo(FinGrupoModel model, int empresa, int revenda, int grupo)
        {
            // If the key is not recognized, the request stops here; for grupo 7 the reply is 400
            // with "Erro ao identificar o campo Código 7", and PutFinGrupo is not called.
            if (!modulo.VerificaBanco(empresa, revenda, grupo))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {grupo}");
            }

            try
            {
                // Receives both the body model and the route keys.
                modulo.PutFinGrupo(model, empresa, revenda, grupo);
                return Ok(string.Format("{0} alterado com sucesso!", "Grupo Bancário"));
            }
            catch (Exception e)
            {
                List<string> Erros = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erros);
            }
        }

        [HttpDelete]
        [Route("DeletarFinGrupo/{empresa}/{revenda}/{grupo}")]
        public ActionResult DeleteGrupo(int empresa, int revenda, int grupo)
        {
            // Deletion is guarded by the same VerificaBanco check as the update, so an
            // unrecognized grupo never reaches DeleteFinGrupo.
            if (!modulo.VerificaBanco(empresa, revenda, grupo))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {grupo}");
            }

            try
            {
                modulo.DeleteFinGrupo(empresa, revenda, grupo);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Grupo Bancário"));
            }
            catch (Exception e)
            {
                List<string> Erros = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erros);
            }
        }
    }
}
