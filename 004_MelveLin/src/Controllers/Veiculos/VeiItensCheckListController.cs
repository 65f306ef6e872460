/*
 * Serves vehicle checklist items under Veiculos/Cadastros/ItemCheckList, keyed by empresa, revenda
 * and checklist, with each action delegating to one VeiCheckListModulo field. Updates and deletes
 * first call VerificaBanco with all three keys, and answer 400 with a fixed text when it returns
 * false. Write failures are 400 with Conexao's user message, while a failed read is 500.
 */
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Veiculo.Modulo;
using System;
using System.Data;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route("Veiculos/Cadastros/ItemCheckList")]
    public class VeiItensCheckListController : ControllerBase
    {
        public DataSet dataSet { get; private set; }

        /// <summary>
        /// Constructed with the controller and shared by all its actions.
        /// </summary>
        private readonly VeiCheckListModulo veiCheckList = new VeiCheckListModulo();

        [Route("{empresa}/{revenda}")]
        [AcceptVerbs("GET")]
        public ActionResult Get(int empresa, int revenda)
        {
            try
            {
                // GET Veiculos/Cadastros/ItemCheckList/1/3 gives empresa 1 and revenda 3, and the
                // module result is returned as the body.
                return Ok(veiCheckList.Get(empresa, revenda));
            }
            catch (Exception ex)
            {
                // Any failure is 500, with only the user-facing message in the body.
                var Message = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(500, Message);
            }
        }

        [Route("IncluiRegistro")]
        [AcceptVerbs("POST")]
        public ActionResult Post([FromBody] VeiItensCheckListModel veiCheckListModel)
        {
            try
            {
                // The whole model is handed to the module, and the response carries only a fixed
                // confirmation text, not the stored record.
                veiCheckList.Post(veiCheckListModel);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Veiculo Itens Check List"));
            }
            catch(Exception ex)
            {
                var Message = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, Message);
            }
        }

        [Route("AlteraRegistro")]
        [AcceptVerbs("PUT")]
        public ActionResult Put([FromBody] VeiItensCheckListRequest veiCheckListModelResponse)
        {
            // Existence is checked with the three keys from the body, and because the check runs
            // outside the try, its own exceptions are not mapped to 400 here.
            if(veiCheckList.VerificaBanco(veiCheckListModelResponse.empresa, veiCheckListModelResponse.revenda, veiCheckListModelResponse.checklist))
            {

                try
                {
                    veiCheckList.Put(veiCheckListModelResponse);
                    return Ok(string.Format("{0} alterado com sucesso!", "Veículos Itens Check List"));
                }
                catch (Exception ex)
                {
                    var Message = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, Message);
                }
            }
            else
            {
                // The message names the checklist code from the body, so checklist 8 gives "Não
                // foi encontrado o código 8 para atualizar.".
                return StatusCode(400, $"Não foi encontrado o código {veiCheckListModelResponse.checklist} para atualizar.");
            }
        }

        [Route("Deletar/{empresa}/{revenda}/{checklist}")]
        [AcceptVerbs("DELETE")]
        public ActionResult Delete(int empresa, int revenda, int checklist)
        {
            // The same three-key check as Put, here using the route values of
            // Deletar/{empresa}/{revenda}/{checklist}.
            if(veiCheckList.VerificaBanco(empresa, revenda, checklist))
            {

                try
                {
                    veiCheckList.Delete(empresa, revenda, checklist);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Veículos Itens Check List"));
                }
                catch (Exception ex)
                {
                    var Message = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, Message);
                }
            }
            else
            {
                return StatusCode(400, "Valor não encontrado para deleção.");
            }
        }
    }
}
