using MelveLin.CRM.Modulo;
using MelveLin.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Classe responsável por todas as requisições do controller de CacStatusAgenda.
    /// </summary>
    [ApiController, Route("CRMPlus/Cadastro/StatusPainelAtendimento")]
    public class CacStatusAgendaController : ControllerBase
    {
        //Instancia o módulo de CacStatusAgenda.

        private CacStatusAgendaModulo StatusAgenda = new CacStatusAgendaModulo();


        /// <summary>
        /// Query responsável pelo GET de CacStatusPainel.
        /// </summary>
        [AcceptVerbs("GET"), Route("ObterLista/{Empresa}")]
        public ActionResult<CacStatusAgendaModel> Get(int Empresa)
        {
            // Returns the panel statuses of one company as a list, although the declared result
            // type is a single model.
            try
            {
                List<CacStatusAgendaModel> statusAgenda = StatusAgenda.GetStatusAgenda(Empresa);

                return Ok(statusAgenda);
            }
            //Caso dê algum problema o codigo retorna 400.
            catch (Exception e)
            {
                // This read path answers 400 with only the exception message, while the write
                // paths answer with the user message list.
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Query responsável pelo GET de Cores.
        /// </summary>
        [AcceptVerbs("GET"), Route("ObterListaCores")]
        public ActionResult<ListColorModel> GetCores()
        {
            try
            {
                // The colour list does not depend on the company or on any stored status.
                List<ListColorModel> statusAgenda = CNPUtils.GetListaCores();

                return Ok(statusAgenda);
            }
            //Caso dê algum problema o codigo retorna 400.
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Query responsável pelo POST de CacStatusPainel.
        /// </summary>
        [AcceptVerbs("POST"), Route("IncluirStatusPainel")]
        public ActionResult<CacCampanhaModel> Post(CacStatusAgendaModel statusAgenda)
        {
            // Inserts the status exactly as received; any validation is left to the module, whose
            // errors surface as the 400 below.
            try
            {
                StatusAgenda.PostStatusAgenda(statusAgenda);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Status Painel Atendimento"));
            }
            //Caso dê algum problema o codigo retorna 400.
            catch (Exception e)
            {
                List<string> messageList = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, messageList);
            }
        }

        /// <summary>
        /// Query responsável pelo PUT de CacStatusPainel.
        /// </summary>
        [AcceptVerbs("PUT"), Route("AlterarStatusPainel/{StatusAgendaAnterior}")]
        public ActionResult<CacCampanhaModel> Put(int StatusAgendaAnterior, CacStatusAgendaModel StatusAgenda)
        {
            //Verifica se o identificador do registro existe no banco.
            if (this.StatusAgenda.VerificaBanco(StatusAgenda.Empresa, StatusAgendaAnterior))
            {
                // The existence check uses the company taken from the body together with the old
                // code from the route, so a body for another company targets that company's
                // record.
                try
                {
                    this.StatusAgenda.PutStatusAgenda(StatusAgenda, StatusAgendaAnterior);

                    return Ok(string.Format("{0} alterado com sucesso!", "Status Painel Atendimento"));
                }
                //Caso dê algum problema o codigo retorna 400.
                catch (Exception ex)
                {
                    List<string> messageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                    return StatusCode(400, messageList);
                }
            }
            //Caso não ache o registro no banco retorna 404.
            else
            {
                // Not found answers 404 here, whereas the branch controllers answer 400 for the
                // same case.
                return StatusCode(404, "Não foi encontrado o código " + StatusAgendaAnterior + " para alterá-lo.");
            }
        }

        /// <summary>
        /// Query responsável pelo Delete de CacStatusPainel.
        /// </summary>
        [AcceptVerbs("DELETE"), Route("DeletarStatusPainel/{Empresa}/{StatusAgenda}")]

        public ActionResult<CacCampanhaModel> Delete(int Empresa, int StatusAgenda)
        {
            //Verifica se o identificador do registro no banco existe.
            if (this.StatusAgenda.VerificaBanco(Empresa, StatusAgenda))
            {
                // The record is looked up by company and status code before deleting, so an
                // unknown pair never reaches the delete.
                try
                {
                    this.StatusAgenda.DeleteStatusAgenda(Empresa, StatusAgenda);

                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Status Painel Atendimento"));
                }
                //Caso não dê certo o codigo retorna 400.
                catch (Exception e)
                {
                    List<string> messageList = Conexao.GetInstance().RetornaMensagemUsuario(e);
                    return StatusCode(400, messageList);
                }
            }
            //Caso não ache o registro no banco retorna 404.
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + StatusAgenda + " para excluí-lo.");
            }
        }
    }
}
