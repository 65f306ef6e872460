/*
 * Serves reception-hours records per empresa and revenda through GET, POST, PUT and DELETE actions
 * that delegate to one OfiHorarioRecepcaoModulo. PUT and DELETE first ask the module's
 * VerificaBanco whether the empresa/revenda/horarioRecepcao triple exists, and they answer 400
 * with a message naming the code when it does not. Exceptions raised inside each try are turned
 * into a list of user messages by Conexao.GetInstance().RetornaMensagemUsuario, and that list is
 * always sent with status 400.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Controllers.Oficina.Cadastros.Horario
{
    [Route("Oficina/Cadastros/Horario")]
    [ApiController]
    public class OfiHorarioRecepcaoController : ControllerBase
    {
        [AcceptVerbs("GET")]
        [Route("OfiHorarioRecepcao/{empresa}/{revenda}")]
        public ActionResult<OfiHorarioRecepcaoModel> GetOfiHorarioRecepcao(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetOfiHorarioRecepcao(empresa, revenda));
            }
            catch (Exception e)
            {
                // The empty second argument is passed as it stands. The returned strings, not the
                // exception itself, form the 400 body.
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, mensagens);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirOfiHorarioRecepcao")]
        public ActionResult PostOfiHorarioRecepcao(OfiHorarioRecepcaoModel model)
        {
            try
            {
                modulo.PostOfiHorarioRecepcao(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Horário da Recepção"));
            }
            catch (Exception e)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, erro);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarOfiHorarioRecepcao/{empresa}/{revenda}/{horarioRecepcao}")]
        public ActionResult PutOfiHorarioRecepcao(OfiHorarioRecepcaoModel model, int empresa, int revenda, int horarioRecepcao)
        {
            // The existence check runs before the try, so only failures from the update itself go
            // through the message-list conversion. A missing record yields one plain string
            // instead of a list.
            if (!modulo.VerificaBanco(empresa, revenda, horarioRecepcao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {horarioRecepcao}");
            }
            try
            {
                // Route values, not fields of the body, identify which record the module changes.
                modulo.PutOfiHorarioRecepcao(model, empresa, revenda, horarioRecepcao);
                return Ok(String.Format("{0} alterado com sucesso!", "Horário da Recepção"));
            }
            catch (Exception e)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, erro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarOfiHorarioRecepcao/{empresa}/{revenda}/{horarioRecepcao}")]
        public ActionResult DeleteOfiHorarioRecepcao(int empresa, int revenda, int horarioRecepcao)
        {
            // As in the PUT action, a missing triple is rejected with a single string before any
            // deletion is attempted.
            if (!modulo.VerificaBanco(empresa, revenda, horarioRecepcao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {horarioRecepcao}");
            }

            try
            {
                modulo.DeleteOfiHorarioRecepcao(empresa, revenda, horarioRecepcao);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Horário da Recepção"));
            }
            catch (Exception e)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, erro);
            }   
        }

        /// <summary>
        /// Although it is declared after the actions, this field is initialized when the controller
        /// is constructed, before any action runs.
        /// </summary>
        OfiHorarioRecepcaoModulo modulo = new OfiHorarioRecepcaoModulo();
    }
}
