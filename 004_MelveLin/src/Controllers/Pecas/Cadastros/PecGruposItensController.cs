/*
 * Serves the CRUD endpoints for item groups of a company, along with lookup lists of brands,
 * financial indices and frequency and consumption models that are used to fill in those groups.
 * Each action forwards to a module instance created as a field of the controller. Item groups are
 * read, changed, deleted, filtered page by page, exported to Excel and totalled for rebate through
 * PecGruposItensModulo, and new groups are created through PecGrupoModulo. Actions that change or
 * filter data catch exceptions and return status 400 with the list from RetornaMensagemUsuario,
 * while the lookup actions let exceptions propagate.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro")]
    [ApiController]
    public class PecGruposItensController : ControllerBase
    {
        /// <summary>
        /// Each lookup endpoint below reads from one of these module fields, and every item-group
        /// operation except creation goes through grupoItens.
        /// </summary>
        PecGruposItensModulo  grupoItens = new PecGruposItensModulo();
        GerMarcaModulo gMarca = new GerMarcaModulo();
        PecModeloFrequenciaModulo pecModeloFrequencia = new PecModeloFrequenciaModulo();
        PecModeloConsumoModulo pecModeloConsumo = new PecModeloConsumoModulo();
        MelveLin.Financeiro.Modulos.FinIndiceFinanceiroModulo finIndiceFinanceiro = new MelveLin.Financeiro.Modulos.FinIndiceFinanceiroModulo();
        /// <summary>
        /// Only the Post action uses this module.
        /// </summary>
        readonly PecGrupoModulo pecGrupoModulo = new PecGrupoModulo();

        [Route("PecGrupoItens/{Empresa}")]
        [AcceptVerbs("GET")]
        public PecGruposItensModel[] Get(int Empresa)
        {
            // There is no try/catch here or in the lookup actions below, so any exception from the
            // module leaves the action unhandled instead of becoming a 400 message list.
            return grupoItens.Get(Empresa);
        }
        [Route("PecGrupoItens/SelecionaMarca")]
        [AcceptVerbs("GET")]
        public List<GerMarcaModel> GetMarca()
        {
            // Lists brands from the general registry instead of a company's own records, because
            // the call takes no company parameter.
            return gMarca.SelecionarMarca("",true);
        }
        [Route("PecGrupoItens/SelecionaIndiceFinanceiro/{Empresa}")]
        [AcceptVerbs("GET")]
        public List<ObterListaIndiceFinanceiroRS> GetIndiceFinanceiro(int Empresa)
        {
            return finIndiceFinanceiro.ObterListaResumidaIndiceFinanceiro(Empresa);
        }
        [Route("PecGrupoItens/SelecionaModeloFrequencia/{Empresa}")]
        [AcceptVerbs("GET")]
        public List<PecModeloFrequenciaModel> GetModeloFrequencia(int Empresa)
        {
            return pecModeloFrequencia.SelecionarModeloFrequencia(Empresa);
        }
        [Route("PecGrupoItens/SelecionaModeloConsumo/{Empresa}")]
        [AcceptVerbs("GET")]
        public List<PecModeloConsumoModel> GetModeloConsumo(int Empresa)
        {
            return pecModeloConsumo.SelecionarModeloConsumo(Empresa);
        }
        [Route("PecGrupoItens")]
        [AcceptVerbs("POST")]
        public ActionResult Post(PecGruposItensModel pGrupos)
        {
            try
            {
                // Creation goes through PecGrupoModulo.CriaRegistroPecGrupo, not through the
                // grupoItens module that handles the update and delete calls.
                pecGrupoModulo.CriaRegistroPecGrupo(pGrupos);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Grupos de itens"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// The original brand and group in the route identify the existing record, and pGrupos
        /// carries its new values. ItensGrupo is a route segment that binds to a bool.
        /// </summary>
        [Route("PecGrupoItens/{MarcaOriginal}/{GrupoOriginal}/{ItensGrupo}")]
        [AcceptVerbs("PUT")]
        public ActionResult Put(PecGruposItensModel pGrupos, string MarcaOriginal, string GrupoOriginal, bool ItensGrupo)
        {
            try
            {
                // The module receives GrupoOriginal before MarcaOriginal, which is the reverse of
                // their order in the route and in this method's parameters, so a maintainer must
                // keep this order when changing either signature.
                grupoItens.Put(pGrupos, GrupoOriginal, MarcaOriginal, ItensGrupo);
                return Ok(string.Format("{0} alterado com sucesso!", "Grupos de itens"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        [Route("PecGrupoItens/{Empresa}/{MarcaOriginal}/{GrupoOriginal}")]
        [AcceptVerbs("DELETE")]
        public ActionResult Delete(int Empresa, string MarcaOriginal, string GrupoOriginal)
        {
            try
            {
                // As in Put, the group comes before the brand here, so the two original keys are
                // passed in the reverse of their route order.
                grupoItens.Delete(Empresa, GrupoOriginal, MarcaOriginal);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Grupos de itens"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        [HttpPost]
        [Route("PecGrupoItens/FiltrarPecGrupoItensPaginado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<PecGruposItensFiltroModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<PecGruposItensFiltroModel>> FiltrarPecGrupoItensPaginado(SQLPaginacaoRequest<PecGruposItensFiltroModel, PecGruposItensFiltroDadosAdicionaisModel> request)
        {
            try
            {
                // The request pairs the filter model with extra data, and the module's
                // SQLPaginacaoResultado is returned unchanged as the 200 body.
                return Ok(grupoItens.FiltrarPecGrupoItensPaginado(request));
            }
            catch (Exception ex)
            {
                // Whatever status codes the attributes above declare, this catch block answers
                // with status 400 and the message list from RetornaMensagemUsuario.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        [HttpPost]
        [Route("PecGrupoItens/FiltrarPecGrupoItensPaginadoGerarExcel")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RetornaPlanilhaExcel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaPlanilhaExcel> FiltrarPecGrupoItensPaginadoGerarExcel(PecGruposItensFiltroDadosAdicionaisModel request)
        {
            try
            {
                // The export takes only the additional-data filter model, not the paging request,
                // and returns the module's RetornaPlanilhaExcel object as the 200 body.
                return Ok(grupoItens.FiltrarPecGrupoItensPaginadoGerarExcel(request));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        [HttpPost]
        [Route("PecGrupoItens/TotalizarRebate")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(double))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<double> FiltrarPecGrupoItensPaginadoTotalizarRebate(PecGruposItensFiltroDadosAdicionaisModel request)
        {
            try
            {
                // Uses the same filter model as the Excel export, and the module sums the rebate
                // into a single double that is returned as the 200 body.
                return Ok(grupoItens.TotalizarRebate(request));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }
    }
}
