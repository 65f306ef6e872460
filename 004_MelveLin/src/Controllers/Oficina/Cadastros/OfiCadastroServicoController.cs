/*
 * Exposes the workshop service registration screen as HTTP endpoints under one route prefix. Each
 * action passes its input to a module object it creates with new and wraps whatever comes back in
 * a 200 response. No state is kept in the controller between calls. The SelRegistro actions feed
 * the screen's pick lists, while the save, delete, duplicate, update, parts and alert actions work
 * on individual services. No action catches exceptions, so a failure inside a module leaves the
 * action and reaches the filter declared on the class.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Application.Oficina.Modulo.Cadastro;
using MelveLin.Controllers;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Filters;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// The type filter on this class is the only exception handling these actions have. None of
    /// them has a try/catch of its own, unlike controllers that convert exceptions themselves.
    /// </summary>
    [Route("Oficina/Cadastro/Servico")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class OfiCadastroServicoController : MelveLinControllerBase<OfiCadastroServicoController>
    {
        #region Métodos de Inicialização

        [HttpPostBeltaro("InicializaTela")]
        public ActionResult<InicializaTelaOfiCadastroServicoModel> InicializaTela(OfiCadastroServicoInicializaTelaRequest request)
        {
            // The request is handed to the module without being read here, and the module's
            // initial screen model is returned as is.
            return Ok(new OfiCadastroServicoModulo().InicializaTela(request));
        }
        #endregion

        #region Métodos SelRegistro

        [HttpPostBeltaro("SelRegistroModeloServico")]
        public ActionResult<SelRegistro> SelRegistroModeloServico(ObterSelRegistroModelosVeiculoServicoRequestModel request)
        {
            return Ok(new OfiModeloServicoModulo().SelRegistroModeloServico(request));
        }

        [HttpPostBeltaro("SelRegistroMaoDeObra")]
        public ActionResult<SelRegistro> SelRegistroMaoDeObra(OfiMaoDeObraBuscaSelRegistro request)
        {
            // The trailing false is a flag of the module's method. This controller passes false in
            // every lookup that takes such a flag: labour, tax code, engineering detail and
            // additional service.
            return Ok(new OfiMaoDeObraModulo().SelRegistroBuscaMaoDeObra(request, false));
        }

        [HttpPostBeltaro("SelRegistroCategoriaServico")]
        public ActionResult<SelRegistro> SelRegistroCategoriaServico(OfiCategoriaServicoSelRegistro request)
        {
            var res = new OfiCategoriaServicoModulo().SelRegistroCategoriaServico(request);
            return Ok(res);
        }

        [HttpPostBeltaro("SelRegistroCodigoTributacao")]
        public ActionResult<SelRegistro> SelRegistroCodigoTributacao(SelRegistroGerCodigoTributacaoModel request)
        {
            var res = new GerCodigoTributacaoModulo().SelRegistroGerCodigoTributacao(request, false);
            return Ok(res);
        }

        [HttpPostBeltaro("SelRegistroDetalhamentoEngenharia")]
        public ActionResult<SelRegistro> SelRegistroDetalhamentoEngenharia(SelRegistroDetalhamentoEngenhariaModel request)
        {
            return Ok(new OfiDetalhamentoEngenhariaModulo().SelRegistroDetalhamentoEngenharia(request, false));
        }

        [HttpPostBeltaro("Procurar")]
        public ActionResult<List<OfiServicoCompletoModel>> Procurar(FiltrosServicoModel request)
        {
            return Ok(new OfiServicoModulo().ListarServico(request, null));
        }
        /// <summary>
        /// Under [ApiController], simple int parameters with no placeholder in the template are
        /// bound from the query string, for example ?empresa=1&amp;revenda=2&amp;servico=30. The
        /// same holds for the other actions here that take plain ints.
        /// </summary>
        [HttpPostBeltaro("SelecionaServico")]
        public ActionResult<SelecionaServicoModel> SelecionaServico(int empresa, int revenda, int servico)
        {
            return Ok(new OfiCadastroServicoModulo().SelecionaServico(empresa, revenda, servico));
        }

        [HttpPostBeltaro("ValidaTipoRequisicao")]
        public ActionResult<ValidaTipoRequisicaoOfiCadastroServicoModel> ValidaTipoRequisicao(int empresa, int revenda, int usuario, int tipoRequisicao)
        {
            return Ok(new OfiCadastroServicoModulo().ValidaTipoRequisicao(empresa, revenda, usuario, tipoRequisicao));
        }

        [HttpPostBeltaro("SelRegistroAdicionalServico")]
        public ActionResult<SelRegistro> SelRegistroAdicionalServico(SelRegistroOfiAdicionalServicoModel request)
        {
            return Ok(new OfiAdicionalServicoModulo().SelRegistroAdicionalServico(request, false));
        }

        /// <summary>
        /// Resolves a name from a client code through FatClienteModulo and sends the string back as
        /// the response value.
        /// </summary>
        [HttpPostBeltaro("NomeFornecedor")]
        public ActionResult<string> NomeFornecedor(int cliente)
        {
            string nomeFornecedor = new FatClienteModulo().RetornaNomeFornecedorTerceiro(cliente);
            return Ok(nomeFornecedor);
        }

        /// <summary>
        /// Takes no input and returns a fixed option list built by the service module.
        /// </summary>
        [HttpPostBeltaro("SelRegistroTipoOperacao")]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroTipoOperacao()
        {
            return Ok(new OfiCadastroServicoModulo().SelRegistroTipoOperacao());
        }

        /// <summary>
        /// Also takes no input and returns a fixed list whose codes are strings rather than ints.
        /// </summary>
        [HttpPostBeltaro("SelRegistroTipoServicoSin")]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel>> SelRegistroTipoServicoSin()
        {
            return Ok(new OfiCadastroServicoModulo().SelRegistroTipoServicoSin());
        }

        [HttpPostBeltaro("SelRegistroSkillCode")]
        public ActionResult<SelRegistro> SelRegistroSkillCode(BuscaSelRegistro request)
        {
            return Ok(new ScaCadSkillcodeModulo().SelRegistroSkillCode(request));
        }

        /// <summary>
        /// The URL name comes from the attribute, so clients call SelRegistroGrupoItem even though
        /// the method is named SelPecGrupoItem. Renaming the method leaves the route unchanged.
        /// </summary>
        [HttpPostBeltaro("SelRegistroGrupoItem")]
        public ActionResult<SelRegistro> SelPecGrupoItem(BuscaSelRegistro request)
        {
            return Ok(new OfiCadastroServicoModulo().GrupoItem(request));
        }

        /// <summary>
        /// The route and method names differ here as well. Unlike the group item lookup, this one
        /// goes to ScaCadGrupoAplicacaoModulo rather than the service module.
        /// </summary>
        [HttpPostBeltaro("SelRegistroGrupoAplicacao")]
        public ActionResult<SelRegistro> SelPecGrupoAplicacao(BuscaSelRegistro request)
        {
            return Ok(new ScaCadGrupoAplicacaoModulo().SelGruposSkillAplicacao(request));
        }

        #endregion

        #region Métodos de Salvar

        /// <summary>
        /// Sends back the int produced by the module's save. Any confirmation check is the separate
        /// ValidaInclusaoServico endpoint, which this action does not call.
        /// </summary>
        [HttpPostBeltaro("SalvarServico")]
        public ActionResult<int> SalvarServico(CadastroServicoModel model)
        {
            int servico;

            servico = new OfiCadastroServicoModulo().SalvarServico(model, null);
            return Ok(servico);
        }

        /// <summary>
        /// Returns a dialog confirmation model and saves nothing. Nothing in this controller ties
        /// its outcome to SalvarServico.
        /// </summary>
        [HttpPostBeltaro("ValidaInclusaoServico")]
        public ActionResult<BeltaroDialogConfirmationModel> ValidaInclusaoServico(ValidaModeloServicoModel model)
        {
            return Ok(new OfiCadastroServicoModulo().ValidaInclusaoServico(model));
        }

        /// <summary>
        /// Deletes by the empresa, revenda and servico values from the query and returns the
        /// module's message as the body.
        /// </summary>
        [HttpPostBeltaro("ExcluirServico")]
        public ActionResult<string> ExcluirServico(int empresa, int revenda, int servico)
        {
            var mensagem = new OfiCadastroServicoModulo().ExcluirServico(empresa, revenda, servico);
            return Ok(mensagem);
        }
        #endregion

        #region Métodos de Duplicar e Atualizar

        /// <summary>
        /// The duplicate and update lookups call the same module method with the same request type.
        /// They differ only in the last flag, which is false here and true in
        /// SelRegistroAtualizarServico.
        /// </summary>
        [HttpPostBeltaro("SelRegistroDuplicarServico")]
        public ActionResult<SelRegistro> SelRegistroDuplicarServico(SelRegistroServicosSelecionadosModel request)
        {
            return Ok(new OfiModeloServicoModulo().SelRegistroServicosSelecionados(request, true, false));
        }

        [HttpPostBeltaro("DuplicarServico")]
        public ActionResult<string> DuplicarServico(DuplicarServicoModel model)
        {
            return Ok(new OfiCadastroServicoModulo().DuplicarServico(model));
        }

        [HttpPostBeltaro("SelRegistroAtualizarServico")]
        public ActionResult<SelRegistro> SelRegistroAtualizarServico(SelRegistroServicosSelecionadosModel request)
        {
            return Ok(new OfiModeloServicoModulo().SelRegistroServicosSelecionados(request, true, true));
        }

        [HttpPostBeltaro("AtualizarServico")]
        public ActionResult<string> AtualizarServico(AtualizarServicoModel model)
        {
            return Ok(new OfiCadastroServicoModulo().AtualizarServico(model, null));
        }

        #endregion

        #region Métodos de Peças

        /// <summary>
        /// Unlike most actions here, parts are keyed by empresa and servico only, without revenda.
        /// </summary>
        [HttpPostBeltaro("ListarPecaServico")]
        public ActionResult<List<PecaServicoModel>> ListarPecaServico(int empresa, int servico)
        {
            return Ok(new OfiPecaServicoModulo().ListarPecaServico(empresa, servico, null));
        }

        [HttpPostBeltaro("SalvarPecaServico")]
        public ActionResult<string> SalvarPecaServico(List<OfiPecaServicoModel> listaPecas)
        {
            return Ok(new OfiCadastroServicoModulo().SalvarPecaServico(listaPecas));
        }

        /// <summary>
        /// This is the only non-POST action in the controller. Its three keys come from the URL
        /// path, so ExcluirPecaServico/1/30/555 gives empresa 1, servico 30 and itemEstoque 555.
        /// </summary>
        [HttpDeleteBeltaro("ExcluirPecaServico/{empresa}/{servico}/{itemEstoque}")]
        public ActionResult<string> ExcluirPecaServico(int empresa, int servico, int itemEstoque)
        {
            return Ok(new OfiPecaServicoModulo().ExcluiRegistroOfiPecaServico(empresa, servico, itemEstoque, null));
        }
        #endregion

        #region Métodos Alerta Servico

        /// <summary>
        /// Reads one alert by id through GerAlertaServicoModulo and returns it as the response.
        /// </summary>
        [HttpPostBeltaro("PosicionaAlertaAutoshop")]
        public ActionResult<OficinaCadastroServicoAlertaModel> PosicionaAlertaAutoshop(int empresa, int revenda, int alertaId)
        {
            return Ok(new GerAlertaServicoModulo().ObterAlertaAutoShop(empresa, revenda, alertaId, null));
        }

        #endregion
    }
}
