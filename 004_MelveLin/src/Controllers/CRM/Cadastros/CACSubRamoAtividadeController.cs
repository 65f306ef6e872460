/*
 * Serves HTTP endpoints that list, insert, alter and delete sub-branches of an activity branch,
 * passing each request to one CacSubRamoAtividadeModulo created with the controller. Alter and
 * delete first check that the branch and sub-branch pair exists, and answer 400 with a text
 * message when it does not. Any exception raised by the module becomes a 400 carrying the message
 * list from Conexao.RetornaMensagemUsuario. Successful writes return 200 with a fixed confirmation
 * text.
 */
#region Referencias

using MelveLin.CRM.Modulo;
using MelveLin.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

#endregion

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Classe responsável por todas as requisições do controller CacSubRamoAtividade.
    /// </summary>
    [ApiController]
    [Route("CRMPlus/Cadastros/SubRamoAtividade")]
    public class CacSubRamoAtividadeController : ControllerBase
    {
        // Instancia o módulo de CacSubRamoAtividade.
        CacSubRamoAtividadeModulo modulo = new CacSubRamoAtividadeModulo();

        /// <summary>
        /// Lists the sub-branches that GetSubRamoAtividade returns for the branch code given in the
        /// route.
        /// </summary>
        [HttpGet]
        [Route("{ramoAtividade}")]

        public ActionResult<CacSubRamoAtividadeModel> GetSubRamo(int ramoAtividade)
        {
            try
            {
                // retorna 200.
                return Ok(modulo.GetSubRamoAtividade(ramoAtividade));
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }

        [HttpPost]
        [Route("InserirSubRamoAtividade")]
        public ActionResult PostSubRamo(CacSubRamoAtividadeModel model)
        {
            try
            {
                // No existence check is done before inserting, so any rejection reaches the client
                // only as an exception turned into a 400.
                modulo.PostSubRamoAtividade(model);

                // retorna 200.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Sub Ramo de Atividade"));
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }

        /// <summary>
        /// The pair checked mixes sources: the branch comes from the body and the sub-branch from
        /// the route. For example, body ramoAtividade 3 with route 7 checks the pair (3, 7).
        /// </summary>
        [HttpPut]
        [Route("AlterarSubRamoAtividade/{subRamoAtividadeUpdate}")]
        public ActionResult PutSubRamo(CacSubRamoAtividadeModel model, int subRamoAtividadeUpdate)
        {
            // Chama o método para verificar se os valores passados no model existem no banco.
            if (!modulo.VerificaBanco(model.ramoAtividade, subRamoAtividadeUpdate))
                return StatusCode(StatusCodes.Status400BadRequest, $"Os valores Ramo Atividade {model.ramoAtividade} " +
                    $"e Sub Ramo Atividade {subRamoAtividadeUpdate} não foram encontrados para excluí-los.");

            // VerificaBanco runs outside this try, so an exception thrown by the check is not
            // turned into a 400 here.
            try
            {
                // The route's sub-branch code is passed to the module together with the body
                // model.
                modulo.PutSubRamoAtividade(model, subRamoAtividadeUpdate);

                // retorna 200.
                return Ok(string.Format("{0} alterado com sucesso!", "Sub Ramo de Atividade"));
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }

        /// <summary>
        /// Unlike the update, both keys for the check and the delete come from the route.
        /// </summary>
        [HttpDelete]
        [Route("ExcluirSubRamoAtividade/{ramoAtividade}/{subRamoAtividade}")]
        public ActionResult DeleteSubRamo(int ramoAtividade, int subRamoAtividade)
        {
            // Chama o método para verificar se os valores passados no model existem no banco.
            if (!modulo.VerificaBanco(ramoAtividade, subRamoAtividade))
                return StatusCode(StatusCodes.Status400BadRequest, $"Os valores Ramo Atividade {ramoAtividade} " +
                    $"e Sub Ramo Atividade {subRamoAtividade} não foram encontrados para excluí-los.");

            // As in the update, only the module call is covered by the try.
            try
            {
                modulo.DeleteSubRamoAtividade(ramoAtividade, subRamoAtividade);

                // retorna 200.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Sub Ramo de Atividade"));
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }
    }
}
