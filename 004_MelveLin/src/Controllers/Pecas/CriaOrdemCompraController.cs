/*
 * Exposes the HTTP endpoints behind a parts purchase-order screen. Lookup endpoints fill selection
 * lists, other endpoints compute and preview a pre-order or an equalization, others turn a
 * previewed list into an order, and the rest create, change and delete pre-order items. Every
 * action builds a fresh module object, passes on its arguments unchanged or with fixed literals,
 * and wraps the module's result in a 200 response. The controller has no fields, so it shares
 * nothing between requests; any state lives behind the modules. Every action catches all
 * exceptions and turns them into a status code and body through the shared exception manager.
 */
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral.Compartilhado;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// Because of ApiController, complex parameters bind from the JSON body and simple ones from
    /// the route or query. A request whose model binding fails gets an automatic 400 before the
    /// action body runs, so such failures never reach the catch blocks below.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class CriaOrdemCompraController : ControllerBase
    {
        /// <summary>
        /// Prefix shared by every action, with each action's own Route appended to it. For example,
        /// SelGrupo answers POST Pecas/GerenciamentoDeEstoque/CriaOrdemCompra/SelecionaGrupos.
        /// </summary>
        private const string rota = "Pecas/GerenciamentoDeEstoque/CriaOrdemCompra";

        /// <summary>
        /// The ProducesResponseType attributes only describe responses for API documentation. The
        /// real status on failure is whatever the exception manager returns, so it is not limited
        /// to 412 or 500.
        /// </summary>
        [HttpPost, Route("SelecionaGrupos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelGrupo(BuscaSelRegistro pFiltro)
        {
            try
            {
                SelRegistro retorno;
                // The three string literals and the true flag are fixed here, so callers can shape
                // the result only through pFiltro. Changing them changes the result for every
                // client of this endpoint.
                retorno = new PecGrupoModulo().SelPecGruposMarca(pFiltro, true, ".", ",", "Marca;Grupo");
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // Every action repeats this pattern. The manager turns the exception into a result
                // whose StatusCode may be null, and 500 is used in that case. For example, a null
                // StatusCode with a message in Value yields HTTP 500 with that Value as the body.
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("SelecionaCategorias")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelCategoria(SelPecCategoriaModel pFiltro)
        {
            try
            {
                SelRegistro retorno;
                // Same delegation as SelGrupo; the true flag and the 0 are fixed, so the request
                // body is the only input the caller controls.
                retorno = new PecCategoriaModulo().SelPecCategoria(pFiltro, true , 0);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("SelGrupoDesconto")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelGrupoDesconto(SelPecCategoriaModel filtro)
        {
            try
            {
                SelRegistro retorno;
                // Shares the filter model type with SelCategoria and SelClasseFabrica, but the
                // arguments true and 1 are fixed here and cannot be set by the caller.
                retorno = new PecGrupoDescontoModulo().SelPecGrupoDesconto(filtro, true, 1);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("SelLoteEconomico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelLoteEconomico(SelRegistroLotesEconomicosModel filtro)
        {
            try
            {
                // Returns the module result directly without a local variable. Unlike the other
                // lookups, the numeric argument 0 comes before the true flag.
                return Ok(new PecLotesEconomicosModulo().SelRegistroLotesEconomicos(filtro, 0, true));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("SelClasseFabrica")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelClasseFabrica(SelPecCategoriaModel filtro)
        {
            try
            {
                // Reuses SelPecCategoriaModel as the filter, so clients send the same body shape
                // for the category, discount-group and factory-class lookups.
                return Ok(new PecItemEstoqueModulo().SelClasseFabrica(filtro, true));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("SelFornecedorVendaDireta")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroForFornecedor(SelRegistroForFornecedorModel filtro)
        {
            try
            {
                // The module is referenced by its fully qualified name because its namespace is
                // not imported above. Unlike the other lookups, it receives only the filter and no
                // fixed flags.
                return Ok(new MelveLin.Fabrica.Ford.Modulo.ForFornecedorModulo().SelRegistroForFornecedor(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroGerRevendaModel filtro)
        {
            try
            {
                // The fixed false flag here is the opposite of the true passed by the other
                // lookups, and the caller cannot change it.
                return Ok(new GerRevendaModulo().SelRegistroRevenda(filtro , 0,false));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }
        #region Ordem de Compra

        /// <summary>
        /// Both route segments bind to ints, and a non-numeric segment fails binding and gets the
        /// automatic 400. For example, POST InicializaTela/1/2 calls the module with Empresa 1 and
        /// Revenda 2.
        /// </summary>
        [HttpPost, Route("InicializaTela/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(InicializaPreOrdemCompraModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaPreOrdemCompraModel> InicializaTela(int Empresa, int Revenda)
        {
            try
            {
                return Ok(new PecPreOrdemCompraModulo().InicializaTela(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Returns a list of VisualizarCalculaOrdemCompraRequest, the same type that
        /// OrdemDeCompraExecutar and Cotar accept, so a client can post the previewed rows back.
        /// The last segment must parse as a bool such as true or false, or binding fails with 400.
        /// </summary>
        [HttpGet, Route("Visualizar/{Empresa}/{Revenda}/{PromocaoDraroro}")]
        [ProducesResponseType(200, Type = typeof(List<VisualizarCalculaOrdemCompraRequest>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VisualizarCalculaOrdemCompraRequest>> VisualizarListaPecPreOrdemCompra(int Empresa, int Revenda,bool PromocaoDraroro)
        {
            try
            {
                return Ok(new PecPreOrdemCompraModulo().VisualizarListaPecPreOrdemCompra(Empresa, Revenda, PromocaoDraroro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion
        #region Equalizador Direto

        /// <summary>
        /// Mirrors Visualizar for equalization. Its list of PecEqualizadorResult is the type
        /// OrdemDeCompraEqualizar accepts, and ConsiderarAlternativo is read from the path as a
        /// bool.
        /// </summary>
        [HttpGet, Route("VisualizarEqualizador/{Empresa}/{Revenda}/{ConsiderarAlternativo}")]
        [ProducesResponseType(200, Type = typeof(List<PecEqualizadorResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecEqualizadorResult>> VisualizarEqualizacao(int Empresa, int Revenda, bool ConsiderarAlternativo)
        {
            try
            {
                return Ok(new PecEqualizadorModulo().VisualizarEqualizacao(Empresa, Revenda,ConsiderarAlternativo));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Receives FiltroCalculaOrdemCompraRequest from the body, the same filter type as
        /// Executar, but returns equalization rows rather than a string.
        /// </summary>
        [HttpPost, Route("Equalizar")]
        [ProducesResponseType(200, Type = typeof(List<PecEqualizadorResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecEqualizadorResult>> Equalizar(FiltroCalculaOrdemCompraRequest filtro)
        {
            try
            {
                return Ok(new PecEqualizadorModulo().Equalizar(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }
        /// <summary>
        /// Takes the whole list of equalization rows in one body. The controller does no checks of
        /// its own, so an empty list reaches the module as it is.
        /// </summary>
        [HttpPost, Route("OrdemDeCompraEqualizar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaOrdemDeCompraEqualizar(List<PecEqualizadorResult> filtro)
        {
            try
            {
                return Ok(new PecEqualizadorModulo().CriaOrdemCompraEqualizar(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }
        #endregion
        #region Calcula OC

        /// <summary>
        /// Accepts the same filter type as Equalizar, but the module returns a single string rather
        /// than a list of rows.
        /// </summary>
        [HttpPost, Route("Executar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Executar(FiltroCalculaOrdemCompraRequest filtro)
        {
            try
            {
                return Ok(new PecPreOrdemCompraModulo().Executar(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Turns a list of preview rows into a result model. The list is passed on without any
        /// validation at this level, so an empty or partial list reaches the module.
        /// </summary>
        [HttpPost, Route("OrdemDeCompraExecutar")]
        [ProducesResponseType(200, Type = typeof(ResultPecPreOrdemCompraModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResultPecPreOrdemCompraModel> CriaOrdemDeCompraExecutar(List<VisualizarCalculaOrdemCompraRequest> filtro)
        {
            try
            {
                return Ok(new PecPreOrdemCompraModulo().CriaOrdemCompraExecutar(filtro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion
        #region Crud
        /// <summary>
        /// The item binds from the JSON body, while ConsiderarEstoqueDisponivel and
        /// PctReducaoDisponivel are simple types and bind from the query string. When either is
        /// missing, it takes its default of false or 0 and is passed on as such.
        /// </summary>
        [HttpPost, Route("GravaItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaItemPecPreOrdemCompra(PecPreOrdemCompraItemModel item, bool ConsiderarEstoqueDisponivel, double PctReducaoDisponivel)
        {
            try
            {
                return Ok(new PecPreOrdemCompraModulo().GravaItemPecPreOrdemCompra(item, ConsiderarEstoqueDisponivel, PctReducaoDisponivel));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPut, Route("AlteraItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraItemPecPreOrdemCompra(PecPreOrdemCompraEstruturaUpdateQuantidadesModel Registro)
        {
            try
            {
                // Unpacks the wrapper into its new data and its identifier. If Registro were null,
                // the dereference would throw inside the try and be mapped by the exception
                // manager like any other error.
                return Ok(new PecPreOrdemCompraModulo().AlteraItemPecPreOrdemCompra(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Path order here is Empresa, ItemEstoque, Revenda, unlike the Empresa/Revenda order of
        /// the other routes. For example, DELETE ExcluiRegistro/1/500/2 passes Empresa 1,
        /// ItemEstoque 500 and Revenda 2 to the module.
        /// </summary>
        [HttpDelete, Route("ExcluiRegistro/{Empresa}/{ItemEstoque}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecPreOrdemCompra(int Empresa, int ItemEstoque, int Revenda)
        {
            try
            {
                return Ok(new PecPreOrdemCompraModulo().ExcluiRegistroPecPreOrdemCompra(Empresa, ItemEstoque, Revenda));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("ExcluiListaPecPreOrdemCompra")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiListaPecPreOrdemCompra(List<PecPreOrdemCompraBaseModel> ListaPecPreOrdemCompra)
        {
            try
            {
                // Bulk deletion is a POST carrying the list of keys in the body, while single
                // deletion above uses DELETE with path keys. An empty list reaches the module
                // unchanged.
                return Ok(new PecPreOrdemCompraModulo().ExcluiListaPecPreOrdemCompra(ListaPecPreOrdemCompra));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost, Route("Cotar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Cotar(List<VisualizarCalculaOrdemCompraRequest> Filtro, int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // Filtro comes from the body, while Empresa, Revenda and Usuario come from the
                // query string. A missing query value binds as 0 and is passed to the module
                // without any check.
                return Ok(new PecPreOrdemCompraModulo().Cotar(Filtro,Empresa,Revenda,Usuario));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }
        #endregion
    }
}
