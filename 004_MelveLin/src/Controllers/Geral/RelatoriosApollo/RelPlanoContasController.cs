/*
 * Handles the account plan report in three steps: it selects accounts for an Empresa and Revenda,
 * records a report request, and reads or saves the schedule used to process these requests. The
 * report routes use RelPlanoContasModulo and the schedule routes use AgendaRelPlanoContasModulo,
 * each held once in a readonly field. Errors from the report request go through Conexao's user
 * message list with status 400. Errors from the schedule routes go through ExceptionManager, whose
 * status code is used when it is set and is replaced by 500 when it is null.
 */
#region Usings
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.RelatoriosApollo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
#endregion
namespace MelveLin.Controllers.Geral.RelatoriosApollo
{
    [Route("Configuracao/RelatoriosApollo/RelPlanoContas")]
    [ApiController]
    public class RelPlanoContasController : ControllerBase
    {
        #region Propriedade
        private readonly RelPlanoContasModulo modulo = new RelPlanoContasModulo();
        private readonly AgendaRelPlanoContasModulo moduloAgendamento = new AgendaRelPlanoContasModulo();
        #endregion

        #region RelatorioPlanos contas
        /// <summary>
        /// With [ApiController], the simple int parameters Empresa and Revenda are bound from the
        /// query string, not from the request body.
        /// </summary>
        [HttpPost]
        [Route("SelecionarConta")]
        public SelRegistro SelecionarConta(int Empresa, int Revenda)
        {
            var sel = modulo.SelRegistroConta(Empresa, Revenda);
            // The selector is executed before it is returned, so the response carries the executed
            // SelRegistro.
            sel.execute();
            return sel;
        }

        /// <summary>
        /// Rota para gerar o relatorio
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PostRelPlanoContas")]
        public ActionResult<string> PostRelPlanoContas(RelPlanoContasModel model)
        {
            try
            {
                modulo.PostRelPlanoContas(model);
                // On success the body reads "Requisição de relatório inserido(a) com sucesso!";
                // the module's own return value, if any, is not sent.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Requisição de relatório"));
            }
            catch (Exception err)
            {
                var lista = Conexao.GetInstance().RetornaMensagemUsuario(err);
                // Any failure of the request is reported as 400 with the list of user messages
                // built from the exception.
                return StatusCode(400, lista);
            }
        }
        #endregion

        #region Coleta processos atendimento
        /// <summary>
        /// Rota para gerar consulta geral dos processos do consulta atendimento
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("AgendaProcesso/Consulta")]
        [ProducesResponseType(200, Type = typeof(List<AgendaRelPlanoContasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AgendaRelPlanoContasModel>> ConsultaAgendamentosAtendimento()
        {
            try
            {
                // The consultation takes no filter and returns whatever list the schedule module
                // produces.
                return Ok(moduloAgendamento.ObterAgendamentosRelPlanoContas());
            }
            catch (Exception ex)
            {
                var dados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(dados.StatusCode ?? 500, dados.Value);
            }
        }
        #endregion

        #region Agenda processos consulta atendimento
        /// <summary>
        /// Rota para gravar o horário e frequência do atendimento de processos
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("AgendaProcesso/Grava")]
        public ActionResult<string> AgendamentoConsultaAtendimento(AgendaRelPlanoContasModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // The flag is passed unchanged to GravaConfiguracao; the optional parameter
                // defaults to false when the query string leaves it out.
                return Ok(moduloAgendamento.GravaConfiguracao(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                // Ok always yields 200, so the documented 208 with a confirmation model can only
                // come from this catch path, through the status code set by RetornaMensagemDeErro.
                var dados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(dados.StatusCode ?? 500, dados.Value);
            }
        }
        #endregion
    }
}
