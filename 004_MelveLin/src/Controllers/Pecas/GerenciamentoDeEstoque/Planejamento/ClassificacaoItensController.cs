/*
 * Exposes item-classification HTTP endpoints under the
 * Pecas/GerenciamentoDeEstoque/ClassificacaoItens route. Each action hands its request straight to
 * a module and wraps the result in 200 OK. The modules are either a static call or an instance
 * created for that request, so the controller keeps no state between calls. Every action except
 * the history lookup catches exceptions and turns them into a status code and body through
 * ExceptionManager.
 */
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque.Planejamento
{
    [Route("Pecas/GerenciamentoDeEstoque/ClassificacaoItens")]
    [ApiController]
    public partial class ClassificacaoItensController : ControllerBase
    {
        /// <summary>
        /// Lookup endpoint for part groups; it is a POST so the filter model arrives in the body.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroGrupoPecas")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(SelRegistro))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupoPecas(SelRegistroGrupoEmpresasModel request)
        {
            // The call asks for multiple choice and passes "." and "," as its last two arguments.
            // On any exception, the handler's status code is used, falling back to 500 when it
            // reports none.
            try { return Ok(PecGrupoModulo.SelRegistroGrupoEmpresas(request, multiplaEscolha: true, ".", ",")); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        [HttpPost]
        [Route("SelRegistroEmpresaRevenda")]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(SelRegistro))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(SelRegistroRevendaSimplificadoModel pFiltro)
        {
            // The literal true and 0 are positional arguments to the module and are passed on
            // unchanged.
            try { return Ok(new GerRevendaModulo().SelRegistroRevendaSimplificado(pFiltro, true, 0)); ; }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        #region Agendamento

        [Route("ObterAgendamentos")]
        [HttpGet]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(List<MelveLinGerAgendamentosModel<ClassificaItensRequest>>))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLinGerAgendamentosModel<ClassificaItensRequest>>> ObterAgendamentos()
        {
            // The generic argument ClassificaItensRequest tells the module which request payload
            // type the stored schedules carry.
            try { return Ok(new ClassificacaoItensApplicationModulo().ObterAgendamentos<ClassificaItensRequest>()); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        /// <summary>
        /// The declared 208 response with a confirmation model can only reach the client through
        /// the catch block, because the try path always returns Ok.
        /// </summary>
        [Route("GravaConfiguracaoAgendamento")]
        [HttpPost]
        [ProducesResponseType((int)System.Net.HttpStatusCode.OK, Type = typeof(string))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)System.Net.HttpStatusCode.InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaConfiguracaoAgendamento(MelveLinGerAgendamentosModel<ClassificaItensRequest> request, bool? forcarAlteracaoDoMetodo)
        {
            // forcarAlteracaoDoMetodo is nullable, so omitting it from the query passes null to
            // the module rather than false.
            try { return Ok(new ClassificacaoItensApplicationModulo().GravaConfiguracaoAgendamento(request, forcarAlteracaoDoMetodo)); }
            catch (Exception e) { var returnlinx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(returnlinx.StatusCode ?? 500, returnlinx.Value); }
        }

        #endregion Agendamento

        #region Processo

        /// <summary>
        /// This action has no try/catch, so an exception here is not mapped through
        /// ExceptionManager like in the other actions.
        /// </summary>
        [HttpGetBeltaro("ConsultaHistoricoExecucoes")]
        public ActionResult<List<ConsultaProcessoHistoricoModel>> ConsultaHistoricoExecucoes()
        {
            // History is looked up by the description of NomeFuncoes.ClassificacaoItens plus the
            // fixed "MelveLinPrincipal" name; both must match what the queue recorded when the run
            // was enqueued, or the list comes back without those runs.
            return Ok(new GerFilaProcessoModulo().ObtemTodasExecucoesDoProcesso((NomeFuncoes.ClassificacaoItens).ObterDescricao(), "MelveLinPrincipal"));
        }

        #endregion Processo




    }
}
