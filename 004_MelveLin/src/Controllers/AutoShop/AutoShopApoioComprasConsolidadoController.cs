using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Relatorios.AutoShop.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.AutoShop
{
    /// <summary>
    /// Controller da API para tratamentos especificos da tela relatorio apoio de compras consolidado do AUTOSHOP
    /// </summary>
    [Route("Autoshop/Relatorios/ApoioComprasConsolidado")]
    [ApiController]
    public class AutoShopApoioComprasConsolidadoController : ControllerBase
    {
        /// <summary>
        /// One module instance lives per controller instance; ASP.NET Core creates a controller per
        /// request, so it is not shared across requests. Only the type-of-transaction, report-data
        /// and PDF actions use it; the other lookups build their own modules.
        /// </summary>
        private readonly AutoShopApoioComprasConsolidadoModulo modulo = new AutoShopApoioComprasConsolidadoModulo();

        /// <summary>
        /// Busca as empresas do relatorio
        /// </summary>
        /// <param name="selecionados">Lista em XML com os registros salvos, quais foram pre-selecionados e os dados da paginacao, recebe null como padrão</param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelEmpresaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaEmpresaRevenda(string selecionados)
        {
            // Every action follows the same shape: any exception is turned by ExceptionManager
            // into an ObjectResult, and its status code and body are passed through unchanged.
            try
            {
                // Companies come from the shared reseller module, not the report module, so this
                // list matches what other screens offer for the same XML selection.
                GerRevendaModulo moduloGerRevenda = new GerRevendaModulo();
                return Ok(moduloGerRevenda.SelecionaEmpresaRevenda(selecionados));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the translated result carries no status code, 500 is used, matching the
                // declared error response type.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Busca os grupos de itens do relatorio
        /// </summary>
        /// <param name="selecionados">Lista em XML com os registros salvos, quais foram pre-selecionados e os dados da paginacao, recebe null como padrão</param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelGrupos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaGrupos(string selecionados)
        {
            try
            {
                // Part groups use the parts module directly; the selection XML, which may be null,
                // is forwarded untouched.
                return Ok(new PecGruposItensModulo().SelecionaGrupos(selecionados));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Busca as categorias de itens do relatorio
        /// </summary>
        /// <param name="selecionados">Lista em XML com os registros salvos, quais foram pre-selecionados e os dados da paginacao, recebe null como padrão</param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelCategoria")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaCategoria(string selecionados)
        {
            try
            {
                // Categories follow the same pattern as groups, with the XML selection passed
                // straight through.
                return Ok(new PecCategoriaItensModulo().SelecionaCategoria(selecionados));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Busca os tipos de transacao do relatorio
        /// </summary>
        /// <param name="pFiltro">Objeto contendo os dados dos filtros existentes na tela</param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaTipoTransacao(SelTipoTransacaoModel pFiltro)
        {
            try
            {
                // Transaction types depend on the screen's current filters, so the whole filter
                // object is sent rather than an XML selection.
                return Ok(modulo.SelecionaTipoTransacao(pFiltro));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Busca registros para a tela de apoio de compras consolidado
        /// </summary>
        /// <param name="pFiltro">Objeto contendo os dados dos filtros existentes na tela</param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterDadosRelatorio")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AutoShopApoioComprasConsolidadoModel>> ObterDadosRelatorioApoioComprasConsolidado(AutoShopApoioComprasConsolidadoFiltroModel pFiltro)
        {
            try
            {
                // Returns the report rows as JSON wrapped in Ok, even though the attributes also
                // list a file result for 200.
                return Ok(modulo.ObterDadosRelatorio(pFiltro));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Controller para gerar o relatorio apoio de compras consolidado
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GeraRelatorio")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraRelatorioApoioComprasConsolidado(AutoShopApoioComprasConsolidadoRelatorioModel relatorio)
        {
            try
            {
                // The module builds the whole PDF in memory; the full byte array is held before it
                // is sent.
                byte[] bytes = modulo.GeraRelatorioApoioComprasConsolidado(relatorio);
                // The content type is fixed as PDF and no file name is set, so the client decides
                // how to show or save it.
                return File(bytes, "application/pdf");
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
