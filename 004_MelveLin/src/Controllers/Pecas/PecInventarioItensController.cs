/*
 * Serves the inventory items report over HTTP. A set of lookup actions return SelRegistro results
 * from various modules, and two print actions turn a RelInventarioItensModel into a downloadable
 * file. Further actions list and save process schedule entries and read a stored report
 * configuration. Every action passes its inputs straight to a module and wraps the module's return
 * value, with no validation or branching in the controller itself. Field initializers create the
 * module objects, so each controller instance gets its own set, while the schedule actions call
 * static methods and never use those fields.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Modulos.Faturamento;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Pecas;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// PecInventarioItensController
    /// </summary>
    [Route("Pecas/Inventario/Listagens/RelatorioInventarioItens")]
    [ApiController]
    public class PecInventarioItensController : MelveLinControllerBase<PecInventarioItensController>
    {
        /// <summary>
        /// Report module shared by the two print actions and ObterConfiguracao.
        /// </summary>
        readonly PecInventarioItensModulo modulo = new PecInventarioItensModulo();
        readonly GerCodigoTributacaoModulo moduloCodTributacao = new GerCodigoTributacaoModulo();
        /// <summary>
        /// Item stock module, used here only by the fiscal classification lookup.
        /// </summary>
        readonly PecItemEstoqueModulo moduloItemEstoque = new PecItemEstoqueModulo();
        private readonly PecGrupoModulo grupo = new PecGrupoModulo();

        /// <summary>
        /// SelRegistroCodigoTributacao
        /// </summary>
        [HttpPostBeltaro("SelRegistroCodigoTributacao")]
        public ActionResult<SelRegistro> SelRegistroCodigoTributacao(SelRegistroGerCodigoTributacaoModel pFiltro) => Ok(moduloCodTributacao.SelRegistroGerCodigoTributacao(pFiltro, true));

        /// <summary>
        /// SelRegistroClassFiscalPecas
        /// </summary>
        [HttpPostBeltaro("SelRegistroClassFiscalPecas/{empresa}")]
        public ActionResult<SelRegistro> SelRegistroClassFiscalPecas(SelPecUnidadeMedidaModel pFiltro, int empresa)
        {
            // empresa is bound from the route segment, while the filter model comes from the
            // request body.
            var result = moduloItemEstoque.SelClassFiscaisPecas(pFiltro, empresa);
            // execute is called on the returned object before it is wrapped in Ok, whereas the
            // expression-bodied lookups hand the module result to Ok without such a call.
            result.execute();
            return Ok(result);
        }

        /// <summary>
        /// SelecionarRevendas
        /// </summary>
        [HttpPostBeltaro("SelecionarRevendas")]
        public ActionResult<SelRegistro> SelecionarRevendas(MelveLin.Geral.Modulos.GerRevendaModulo pFiltro, int Usuario) => Ok(new GerRevendaModulo().SelRegistroGetRevenda(pFiltro, Usuario, true));

        /// <summary>
        /// SelecionarTipoTransacao
        /// </summary>
        [HttpPostBeltaro("SelecionarTipoTransacao")]
        public ActionResult<SelRegistro> SelecionarTipoTransacao(FatTipoTransacao filtro)
        {
            // The literal arguments 6 and true are fixed here, so the posted filter is the only
            // caller-supplied input.
            var result = FatTipoTransacao.SelRegistroFatTipoTransacao(filtro, 6, true);
            result.execute();
            return Ok(result);
        }

        /// <summary>
        /// SelRegistroTipoSituacao
        /// </summary>
        [HttpPostBeltaro("SelRegistroTipoSituacao")]
        public ActionResult<SelRegistro> SelRegistroTipoSituacao(DTO.Models.Veiculo.SelRegistroVeiSituacaoRequest pFiltro) => Ok(new VeiSituacaoModulo().SelRegistroSituacao(pFiltro, true, 2));

        /// <summary>
        /// SelRegistroCategoriaVeiculo
        /// </summary>
        [HttpPostBeltaro("SelRegistroCategoriaVeiculo")]
        public ActionResult<SelRegistro> SelRegistroCategoriaVeiculo(DTO.Models.Veiculo.SelRegistroCategoriaVeiculoModel pFiltro) => Ok(new VeiCategoriaVeiculoModulo().SelRegistroCategoriaVeiculo(pFiltro, true, 0));

        /// <summary>
        /// SelecionaGruposInventario
        /// </summary>
        [HttpPostBeltaro("SelecionaGrupoInventario")]
        public ActionResult<SelRegistro> SelecionaGrupoInventario(SelRegistroGrupoModel pFiltro) => Ok(grupo.SelecionaGruposInventario(pFiltro));
        /// <summary>
        /// Imprime o relatório de inventário de itens no formato PDF
        /// </summary>
        /// <param name="parametros">Parâmetros de inventário de itens para exibição do relatório</param>
        /// <returns></returns>
        /// <response code="201">Sucesso na geração do relatório</response>
        /// <response code="412">Erro de validação do servidor</response>
        [HttpPostBeltaro("Imprimir", StatusCodes.Status201Created, StatusCodes.Status412PreconditionFailed)]
        public ActionResult<byte[]> Imprimir(RelInventarioItensModel parametros)
        {
            // The flag false here and true in ImprimirTXT is the only difference between the two
            // generation calls. The returned object carries both the file bytes and the file name.
            var arquivoDeImpressao = modulo.GeraImpressaoInventarioItens(parametros, false);
            // The download name is the one the module chose, so renaming the file is done in the
            // module rather than here.
            return new FileResponse(arquivoDeImpressao.Arquivo, arquivoDeImpressao.NomeArquivo, "application/pdf");
        }

        /// <summary>
        /// Imprime o relatório de inventário de itens no formato TXT
        /// </summary>
        /// <param name="parametros">Parâmetros de inventário de itens para exibição do relatório</param>
        /// <returns></returns>
        /// <response code="201">Sucesso na geração do relatório</response>
        /// <response code="412">Erro de validação do servidor</response>
        [HttpPostBeltaro("ImprimirTXT", StatusCodes.Status201Created, StatusCodes.Status412PreconditionFailed)]
        public ActionResult<byte[]> ImprimirTXT(RelInventarioItensModel parametros)
        {
            var arquivoDeImpressao = modulo.GeraImpressaoInventarioItens(parametros, true);
            // The TXT output is sent with the generic application/octet-stream type rather than a
            // text content type.
            return new FileResponse(arquivoDeImpressao.Arquivo, arquivoDeImpressao.NomeArquivo, "application/octet-stream");
        }

        #region AgendaProcessos
        /// <summary>
        /// Lists schedule entries through a static module call, so it takes no parameters and needs
        /// no controller state.
        /// </summary>
        [HttpGetBeltaro("AgendaProcessos/ObterLista")]
        public ActionResult<List<PecAgendaInventarioItensModel>> ObterListaAgendaProcessos()
        {
            return Ok(PecAgendaInventarioItensModulo.ObterListaAgendaProcessos());
        }

        /// <summary>
        /// Saves one schedule entry, passing forcarAlteracaoDoMetodo through unchanged, and sends
        /// back the string the module returns as the response body.
        /// </summary>
        [HttpPostBeltaro("AgendaProcessos/Gravar")]
        public ActionResult<string> GravarAgendaProcesso(PecAgendaInventarioItensModel agendaProcesso, bool forcarAlteracaoDoMetodo)
        {
            return Ok(PecAgendaInventarioItensModulo.GravarAgendaProcesso(agendaProcesso, forcarAlteracaoDoMetodo));
        }
        #endregion

        #region Configurações
        /// <summary>
        /// Returns the configuration for the given empresa, revenda and usuario, all three taken
        /// from route segments.
        /// </summary>
        [HttpGetBeltaro("Configuracao/{empresa}/{revenda}/{usuario}")]
        public ActionResult<PecConfiguracaoRelatorioItensModel> ObterConfiguracao(int empresa, int revenda, int usuario)
        {
            return Ok(modulo.ObterConfiguracao(empresa, revenda, usuario));
        }

        #endregion
    }
}
