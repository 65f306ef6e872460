/*
 * Exposes endpoints under Oficina/Cadastros/OfiCheckListOficina to read, insert, update and delete
 * workshop checklists, and all four go through one PecCheckListModulo held by the controller.
 * Records are keyed by empresa and checklist number. Update and delete first confirm the record
 * with VerificaBanco and return 400 naming the code when it is not found. Failures inside the try
 * blocks are turned into user messages by Conexao and returned as 400.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Pecas.Modulo;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/OfiCheckListOficina")]
    [ApiController]
    public class OfiCheckListOficinaController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller object, shared by all four endpoints.
        /// </summary>
        readonly PecCheckListModulo modulo = new PecCheckListModulo();

        /// <summary>
        /// Reads by empresa alone, with no checklist number, so what a single PecCheckListModel
        /// holds for that empresa is decided by the module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("OfiCheckListOficina/{empresa}")]
        public ActionResult<PecCheckListModel> GetChecklistOficina(int empresa)
        {
            try
            {
                var retorno = modulo.GetPecCheckList(empresa);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirOfiChecklistOficina")]
        public ActionResult PostOfiChecklistOficina(PecCheckListModel model)
        {
            try
            {
                modulo.PostPecCheckList(model);
                return Ok($"{"Check List da Oficina"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }

        /// <summary>
        /// The route keys, not fields in the body, select the row for both the existence check and
        /// the update. The check runs outside the try block, so an exception there is not mapped to
        /// user messages.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlterarOfiChecklistOficina/{empresa}/{checklist}")]
        public ActionResult PutChecklistOficina(PecCheckListModel model, int empresa, int checklist)
        {
            if (!modulo.VerificaBanco(empresa, checklist))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {checklist}");
            }
            try
            {
                modulo.PutPecCheckList(model, empresa, checklist);
                return Ok($"{"Check List da Oficina"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }

        /// <summary>
        /// Follows the same two steps as update: VerificaBanco must find the empresa and checklist
        /// pair before DeletePecCheckList runs.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("DeletarOfiChecklistOficina/{empresa}/{checklist}")]
        public ActionResult DeleteChecklistOficina(int empresa, int checklist)
        {
            if (!modulo.VerificaBanco(empresa, checklist))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {checklist}");
            }
            try
            {
                modulo.DeletePecCheckList(empresa, checklist);
                return Ok($"{"Check List da Oficina"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }

        }
    }
}
