/*
 * Exposes product catalogue lookups and a stock-to-catalogue link over HTTP, with each POST action
 * forwarding its request body unchanged to one shared service object and returning its result as
 * 200. All six actions share one failure path: any exception is handed to the exception manager,
 * whose ObjectResult supplies both the status code and the body sent back. The controller holds no
 * state between calls beyond that service instance.
 */
using System;
using MelveLin.Application.Tordavo.Services;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.DTO.Responses.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Tordavo
{
    /// <summary>
    /// Every action route is appended to "Tordavo/FraProduto", so renaming the constant moves all
    /// six endpoints at once.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class FraProdutoController : ControllerBase
    {
        private const string rota = "Tordavo/FraProduto";
        /// <summary>
        /// Created by a field initializer rather than injected, so each controller instance builds
        /// its own service. ASP.NET Core normally creates a new controller per request, which means
        /// a new service per request too.
        /// </summary>
        private readonly FraProdutoService fraProdutoService = new();

        /// <summary>
        /// Because of [ApiController], the complex parameter is bound from the JSON body, and an
        /// invalid model gets an automatic 400 before this body runs. The paging request carries
        /// two filter types, and the service decides how they shape the query.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ProdutosPorDadosVeiculo")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelPecaPaiModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<SelPecaPaiModel>> ProdutosPorDadosVeiculo(SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            // The catch covers the whole service call, so a failure anywhere in the lookup becomes
            // an error response instead of an unhandled exception.
            try
            {
                return Ok(fraProdutoService.ProdutosPorDadosVeiculo(filtro));
            }
            catch (Exception ex)
            {
                // The exception manager turns the exception into an ObjectResult whose Value is
                // the error payload declared for 500 above.
                ObjectResult e = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager leaves StatusCode null, 500 is used. For example, a result
                // carrying 404 is passed through as 404.
                return StatusCode(e.StatusCode ?? 500, e.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ProdutoUtilizacao")]
        [ProducesResponseType(200, Type = typeof(FraBeltaroProdutoUtilizacaoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FraBeltaroProdutoUtilizacaoResponse> ProdutoUtilizacao(FraBeltaroUtilizacaoRequest filtro)
        {
            try
            {
                return Ok(fraProdutoService.ObterProdutoUtilizacao(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult e = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(e.StatusCode ?? 500, e.Value);
            }
        }
        
        /// <summary>
        /// Takes the same paging request type as ProdutosPorDadosVeiculo, but routes it to the
        /// alternative-products query, so one client filter object can serve both endpoints.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ProdutosAlternativos")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelPecaPaiModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<SelPecaPaiModel>> ProdutosAlternativos(SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            try
            {
                return Ok(fraProdutoService.ObterProdutosAlternativos(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult e = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(e.StatusCode ?? 500, e.Value);
            }
        }
        
        /// <summary>
        /// Although this is a read by id, it is bound as a POST body rather than a route or query
        /// value, so clients must send JSON.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ProdutoPorId")]
        [ProducesResponseType(200, Type = typeof(TordavoProduto))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TordavoProduto> ProdutoPorId(FraBeltaroProdutoRequest filtro)
        {
            try
            {
                return Ok(fraProdutoService.ObterProdutoPorId(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult e = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(e.StatusCode ?? 500, e.Value);
            }
        }

        /// <summary>
        /// The only action here whose name points to a write rather than a lookup, yet it follows
        /// the same POST body, 200-result and error-translation pattern as the others.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("VinculaItemEstoqueCatalogo")]
        [ProducesResponseType(200, Type = typeof(FraVinculaItemEstoqueCatalogoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FraVinculaItemEstoqueCatalogoResponse> VinculaItemEstoqueCatalogo(FraVinculaItemEstoqueCatalogoRequest filtro)
        {
            try
            {
                return Ok(fraProdutoService.VinculaItemEstoqueCatalogo(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult e = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(e.StatusCode ?? 500, e.Value);
            }
        }

        /// <summary>
        /// Looks up a product by part number and brand as given in the request body. The lookup is
        /// done entirely by the service.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ProdutoPorPartNumberMarca")]
        [ProducesResponseType(200, Type = typeof(FraProdutoDados))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FraProdutoDados> ProdutoPorPartNumberMarca(FraBeltaroProdutoPartNumberMarcaoRequest filtro)
        {
            try
            {
                return Ok(fraProdutoService.ProdutoPorPartNumberMarca(filtro));
            }
            catch (Exception ex)
            {
                // Same translation as the other actions, so callers see one error shape on every
                // endpoint.
                ObjectResult e = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(e.StatusCode ?? 500, e.Value);
            }
        }
    }
}
