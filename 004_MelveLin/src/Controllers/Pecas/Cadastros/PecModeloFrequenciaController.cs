/*
 * Maintains frequency models under "Pecas/Cadastro/MntModeloFrequencia" through
 * PecModeloFrequenciaModulo, with the model key Modelo handled as a string. Insert and change
 * reply with the same notice: the setting affects purchase-order calculation only after the item
 * classification by frequency and value has been run. Change and delete first check the company
 * and model with VerificaBanco and stop with a 400 plain-text message when the check fails. Module
 * exceptions become a 400 list from RetornaMensagemUsuario.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/MntModeloFrequencia")]
    [ApiController]
    public partial class PecModeloFrequenciaController : ControllerBase
    {
        /// <summary>
        /// A per-request module instance, used by both the existence check and the write that
        /// follows it.
        /// </summary>
        PecModeloFrequenciaModulo modulo = new PecModeloFrequenciaModulo();

        [AcceptVerbs("GET")]
        [Route("GetModeloFrequencia/{Empresa}")]
        public ActionResult<PecModeloFrequenciaCompletaModel> GetModeloFrequencia(int Empresa)
        {
            try
            {
                // The company comes from the route segment. A module exception becomes the 400
                // message list instead of propagating.
                return Ok(modulo.GetModeloFrequencia(Empresa));
            }
            catch (Exception ex)
            {

                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostModeloFrequencia")]
        public ActionResult PostModeloFrequencia(PecModeloFrequenciaCompletaModel model)
        {
            try
            {

                modulo.PostPecModeloFrequencia(model);
                // string.Format with no arguments returns the text unchanged, and the \r\n splits
                // the notice into two lines for the client.
                return Ok(string.Format("Parâmetro Alterado!\r\nPara efeito de Cálculo da Ordem de Compra, este parâmetro só terá efeito após a execução da Classificação de Itens por Freqüência e Valor!"));
            }
            catch (Exception ex)
            {

                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }

        }

        [AcceptVerbs("PUT")]
        [Route("PutModeloFrequencia/{Modelo}")]
        public ActionResult PutModeloFrequencia(PecModeloFrequenciaCompletaModel model, string Modelo)
        {
            // Here the company is read from the body, while the delete action reads it from the
            // route. For example, a missing Modelo "A1" gives status 400 with "Erro ao identificar
            // o Modelo A1".
            if (!modulo.VerificaBanco(model.Empresa, Modelo))
            {
                return StatusCode(400, "Erro ao identificar o Modelo " + Modelo);
            }

            try
            {
                modulo.PutPecModeloFrequencia(model, Modelo);
                return Ok(string.Format("Parâmetro Alterado!\r\nPara efeito de Cálculo da Ordem de Compra, este parâmetro só terá efeito após a execução da Classificação de Itens por Freqüência e Valor!"));
            }
            catch (Exception ex)
            {

                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteModeloFrequencia/{Empresa}/{Modelo}")]
        public ActionResult DeleteModeloFrequencia(int Empresa, string Modelo)
        {
            // This check runs outside the try block, so an exception inside the check itself is
            // not turned into the 400 list.
            if (!modulo.VerificaBanco(Empresa, Modelo))
            {
                return StatusCode(400, "Erro ao identificar o Modelo " + Modelo);
            }
            try
            {
                modulo.DeletePecModeloFrequencia(Empresa, Modelo);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Modelo de Frequência"));

            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }
    }
}
