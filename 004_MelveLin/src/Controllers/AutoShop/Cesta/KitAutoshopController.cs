/*
 * Serves kit data under the Autoshop/Cesta/Kit route. The two POST actions pass a paged filter
 * request, together with a new FuncoesGeraisOficinaApplicationModulo built from null, to a kit
 * module and return its paged result. The GET action returns a fixed list of sort fields. Each
 * action turns any exception into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro, and uses 500 when that result carries no status.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Results.Geral.Compartilhado;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulo.SelKit;
using MelveLin.Infra;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.Utils.Model;

namespace MelveLin.Controllers.AutoShop.Cesta
{
    [Route(rota)]
    [ApiController]
    public class KitAutoshopController : ControllerBase
    {
        /// <summary>
        /// Attribute arguments must be compile-time constants, so this has to stay const to be
        /// usable in the class-level Route attribute.
        /// </summary>
        private const string rota = "Autoshop/Cesta/Kit";

        /// <summary>
        /// Created with each controller instance. Only ObterKits uses it, while PesquisarKits
        /// creates its own module.
        /// </summary>
        private readonly SelKitDadosModulo selKitDadosModulo = new();

        [HttpPost]
        [Route("ObterKits")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<ManutencaoAtendimentoKit>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<ManutencaoAtendimentoKit>> ObterKits([FromBody] SQLPaginacaoRequest<ManutencaoAtendimentoKitFiltro, DadosGeraisManutencaoAtendimentoKit> request)
        {
            try
            {
                // The application module is built anew with a null argument on every call.
                SQLPaginacaoResultado<ManutencaoAtendimentoKit> result = selKitDadosModulo.ObterKits(new FuncoesGeraisOficinaApplicationModulo(null), request);
                return Ok(result);
            }
            catch (System.Exception ex)
            {
                ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped result has a null StatusCode, GetValueOrDefault makes the response
                // a 500.
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [HttpPost]
        [Route("PesquisarKits")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<SelKitProcurarResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<SelKitProcurarResult>> PesquisarKits([FromBody] SQLPaginacaoRequest<ManutencaoAtendimentoPesquisarKitFiltro, DadosGeraisManutencaoAtendimentoPesquisarKit> request)
        {
            try
            {
                // A fresh SelKitProcurarModulo is created per request rather than held in a field.
                SQLPaginacaoResultado<SelKitProcurarResult> result = new SelKitProcurarModulo().ProcurarKitsPaginado(new FuncoesGeraisOficinaApplicationModulo(null), request);
                return Ok(result);
            }
            catch (System.Exception ex)
            {
                ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [HttpGet]
        [Route("ObterCamposOrdenacao")]
        [ProducesResponseType(typeof(List<ItemComboResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ItemComboResult>> ObterCamposOrdenacao()
        {
            try
            {
                // Each Id is a column name prefixed with the A alias, paired with a display label.
                // The list is built in code, so adding a sort option means adding an entry here.
                List<ItemComboResult> result = new()
                {
                    new ItemComboResult { Id = "A.DesKit", Descricao = "Descrição" },
                    new ItemComboResult { Id = "A.Kit", Descricao = "Kit" },
                    new ItemComboResult { Id = "A.KitFabrica", Descricao = "Kit Fábrica" },
                    new ItemComboResult { Id = "A.ModeloVeiculo", Descricao = "Modelo" }
                };

                return Ok(result);
            }
            catch (System.Exception ex)
            {
                // Only building the in-memory list can throw here, yet errors still go through the
                // same mapping as the other actions.
                ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }
    }
}
