/*
 * Serves POST endpoints for a parts-sales-by-seller report: a summary query, an analytic detail
 * query, saving and loading a user's default filters, and lookups for transaction types and
 * departments. Both report queries go through one PecasVendedorModulo held by the controller.
 * Filter defaults are written and read through GerDefault, keyed by company/dealer, the route
 * string and the user code. The summary maps exceptions to a status code through ExceptionManager,
 * while every other endpoint answers 400 with the exception message.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.PecasPe;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Gerencial.Pecas
{
    [Route("ConsultaGerencial/Pecas/Vendedor")]
    [ApiController]
    public class PecasVendedorController : ControllerBase
    {
        /// <summary>
        /// Passed as part of the key when filters are saved and when they are read back, so both
        /// calls must see the same value or saved defaults will not be found.
        /// </summary>
        private const string rota = "ConsultaGerencial/Pecas/Vendedor";

        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets a fresh
        /// module.
        /// </summary>
        private PecasVendedorModulo modulo = new PecasVendedorModulo();

        [AcceptVerbs("POST")]
        [Route("ConsultaPecasVendedor")]
        [ProducesResponseType(200, Type = typeof(List<PecasVendasVendedorModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecasVendasVendedorModel>> ConsultaPecasVendedor(GerencialConsultaModel filtro, bool mock = false)
        {
            try
            {
                // With ApiController, filtro binds from the JSON body and mock, a simple type,
                // binds from the query string and stays false when absent.
                var lista = modulo.GerarRelatorioPecasVendedor(filtro, mock);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                // When the returned object carries no status code, the response falls back to 500
                // with the same Value.
                var validacao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(validacao.StatusCode ?? 500, validacao.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Analitico")]
        public ActionResult<List<PecasVendasVendedorAnaliticoModel>> ConsultaPecasVendedorAnalitico(ConsultaGerencialPecasVendedorFiltro consultaGerencialConsulta)
        {
            try
            {
                var lista = modulo.GerarRelatorioPecasVendedorAnalitico(consultaGerencialConsulta);
                return Ok(lista);
            }
            catch (Exception ex)
            {

                // Any failure here becomes a plain 400 holding only the message text, not the
                // structured error of the summary endpoint.
                return BadRequest(ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravaFiltros")]
        public ActionResult<bool> GravaFiltrosPecasVendedor(GravaFiltrosVendedor filtro)
        {
            try
            {
                // Stores filtro.FiltroPecasVendedor under company/dealer, route and user code, and
                // returns GravaDefault's boolean unchanged.
                return Ok(GerDefault.GravaDefault(filtro.empresaRevenda,rota, filtro.codigoUsuario, filtro.FiltroPecasVendedor));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterFiltros")]
        public ActionResult<FiltrosPecasVendedor> ObterFiltrosPecasVendedor(GerencialFiltroPadraoModel filtro)
        {
            try
            {
                var gerDef = new GerDefault();
                // Reads under the same three keys GravaFiltros writes, deserialized as
                // FiltrosPecasVendedor.
                return Ok(gerDef.ObterDefault<FiltrosPecasVendedor>(filtro.empresaRevenda, rota, filtro.codigoUsuario));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }

        }

        [AcceptVerbs("POST")]
        [Route("SelecionarTransacaoDevolucaoVenda")]
        public ActionResult<SelRegistro> SelecionarTransacaoDevolucaoVenda(FatTipoTransacao transacoesCompras)
        {
            try
            {
                // execute runs before the response is built, so the serialized SelRegistro
                // reflects the selection after it has run.
                var retorno = FatTipoTransacao.SelRegistroFatTipoTransacao(transacoesCompras, 1, false);
                retorno.execute();

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
        [AcceptVerbs("POST")]
        [Route("SelecionarDepartamento")]
        public ActionResult<SelRegistro> SelecionarDepartamentoPecasVendedor(GerDepartamento buscaSelRegistro)
        {
            try
            {
                // Same build-then-execute pattern as the transaction lookup, with 0 and true as
                // the extra arguments.
                var retorno = GerDepartamento.SelRegistroGerDepartamento(buscaSelRegistro, 0, true);
                retorno.execute();

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
    }
}
