/*
 * Serves transaction-type lookups for the devolution area over HTTP. Each action passes its input
 * to FatTipoTransacaoModulo and returns the result in a 200 OK response. The POST actions take
 * their request models from the body. The list action builds its filter from optional query
 * values.
 */
using MelveLin.Application.Faturamento.Devolucao;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Net;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Controllers.Faturamento.Devolucao
{
    /// <summary>
    /// Unlike the other controllers here, this one has no try/catch, so exceptions are left to
    /// MelveLinControllerBase or the pipeline.
    /// </summary>
    [Route("Faturamento/Devolucao")]
    [ApiController]
    public partial class DevolucaoNFController : MelveLinControllerBase<DevolucaoNFController>
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets its own
        /// module instance through this field.
        /// </summary>
        private readonly FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();

        /// <summary>
        /// The Beltaro verb attributes take the route template, and the class route is used as its
        /// prefix.
        /// </summary>
        [HttpPostBeltaro("ObterFatTipoTransacaoPaginado")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        public ActionResult<SelRegistro> ObterFatTipoTransacaoPaginado(SQLPaginacaoRequest<TipoTransacaoDadosFiltro, TipoTransacaoDadosAdicional> request)
        {
            // The request passes to the module unchanged, so paging and filter validation happen
            // there. The 412 attribute only documents a possible response and does nothing by
            // itself.
            return Ok(this.fatTipoTransacaoModulo.ObterFatTipoTransacaoPaginado(request));
        }

        [HttpGetBeltaro("ObterListaFatTipoTransacao")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        public ActionResult<List<TipoTransacaoDadosFiltro>> ObterListaFatTipoTransacao(char? tipo = null, char? subTipo = null)
        {
            // Tipo and SubTipo stay null when a value is missing from the query string, and that
            // null reaches the module unchanged.
            TipoTransacaoDadosAdicional filtroAdicional = new()
            {
                Tipo = tipo,
                SubTipo = subTipo
            };

            return Ok(this.fatTipoTransacaoModulo.ObterListaFatTipoTransacao(filtroAdicional));
        }

        [HttpPostBeltaro("SelRegistroFatTipoTransacao")]
        public ActionResult<SelRegistro> SelRegistroFatTipoTransacao(SelRegistroTipoTransacao request)
        {
            // The call goes through the type FatTipoTransacaoModulo and not through the field, so
            // it does not use the per-request instance.
            return Ok(FatTipoTransacaoModulo.SelRegistroFatTipoTransacao(request));
        }

        [HttpPostBeltaro("SelRegistroFatTipoTransacaoOrigem")]
        public ActionResult<SelRegistro> SelRegistroFatTipoTransacaoOrigem(SelregistroTipoTransacaoPorTipoRequest request)
        {
            // Unlike the action above, this call goes through the instance field.
            return Ok(fatTipoTransacaoModulo.SelRegistroFatTipoTransacaoOrigem(request));
        }
    }
}
