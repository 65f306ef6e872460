/*
 * Serves the parts purchases report, stores each user's filter defaults for it, and offers a
 * purchase transaction-type picker. The query builds a new module per call, and the filter
 * endpoints pass empresaRevenda whole to GerDefault instead of splitting it here.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Gerencial.Pecas
{
    [Route("ConsultaGerencial/Pecas/Compras")]
    [ApiController]
    public class PecasComprasController : ControllerBase
    {
        [AcceptVerbs("POST"), Route("")]
        public ActionResult<List<PecasComprasModel>> ConsultaPecasCompras(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                var pecasCompras = new PecasComprasModulo();
                return Ok(pecasCompras.ConsultaPecasCompras(consultaGerencialConsulta));
            }
            catch (Exception ex)
            {
                // Every failure becomes a 400 whose text is the exception message behind a fixed
                // prefix.
                return BadRequest("Erro ao efetuar processamento: " + ex.Message);
            }
        }

        [AcceptVerbs("POST"), Route("GravaFiltros")]
        public bool GravaFiltrosPecasCompras(GravaFiltrosCompras filtro)
        {
            // Save and load use the same literal key so that ObterFiltros finds what this stores.
            return MelveLin.Geral.GerDefault.GravaDefault(filtro.empresaRevenda, "ConsultaGerencial/Pecas/Compras", filtro.codigoUsuario, filtro.pecasCompras);
        }

        [AcceptVerbs("POST"), Route("ObterFiltros")]
        public FiltrosPecasCompras ObterFiltrosPecasCompras(GerencialFiltroPadraoModel filtro)
        {
            return new GerDefault().ObterDefault<FiltrosPecasCompras>(filtro.empresaRevenda, "ConsultaGerencial/Pecas/Compras", filtro.codigoUsuario, 0);
        }

        [AcceptVerbs("POST"), Route("SelecionarTransacaoCompra")]
        public SelRegistro? SelecionarTransacaCompra(FatTipoTransacao transacoesCompras)
        {
            // Builds the transaction-type selection with fixed arguments 3 and false, runs it and
            // returns that same object.
            var seltransacao = FatTipoTransacao.SelRegistroFatTipoTransacao(transacoesCompras, 3, false);
            seltransacao.execute();
            return seltransacao;
        }
    }
}
