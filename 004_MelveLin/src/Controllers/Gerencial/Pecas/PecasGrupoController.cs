/*
 * Serves the parts-by-group report, stores each user's filter defaults under the rota key, and
 * offers two pickers: departments and return transaction types. Each picker builds a selection
 * from the posted model, runs it, and returns the same object.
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
    [Route("ConsultaGerencial/Pecas/Grupo")]
    [ApiController]
    public class PecasGrupoController : ControllerBase
    {
        /// <summary>
        /// Shared by GravaFiltros and ObterFiltros so the saved filter is loaded under the same key
        /// it was stored with.
        /// </summary>
        private const string rota = "ConsultaGerencial/Pecas/Grupo";

        [AcceptVerbs("POST"), Route("")]
        public ActionResult<List<PecasGrupoModel>> Post(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            var pecasGrupos = new PecasGrupoModulo();
            try
            {
                // The mock flag from the query string goes straight to the module; errors come
                // back as a 400 with the exception message.
                return Ok(pecasGrupos.ConsultaPecasGrupo(consultaGerencialConsulta, mock));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [AcceptVerbs("POST"), Route("GravaFiltros")]
        public bool GravaFiltrosPecasGrupo(GravaFiltrosGrupo filtro)
        {
            // empresaRevenda goes to GerDefault unsplit, as in the purchases controller.
            return GerDefault.GravaDefault(filtro.empresaRevenda, rota, filtro.codigoUsuario, filtro.pecasGrupo);
        }

        [AcceptVerbs("POST"), Route("ObterFiltros")]
        public FiltrosPecasGrupo ObterFiltrosPecasGrupo(GerencialFiltroPadraoModel filtro)
        {
            return new GerDefault().ObterDefault<FiltrosPecasGrupo>(filtro.empresaRevenda, rota, filtro.codigoUsuario, 0);
        }

        [AcceptVerbs("POST"), Route("SelecionarDepartamento")]
        public SelRegistro? SelecionarDepartamentoPecasGrupo(GerDepartamento departamento)
        {
            var seldepartamento = GerDepartamento.SelRegistroGerDepartamento(departamento, 0, true);
            seldepartamento.execute();
            return seldepartamento;
        }

        [AcceptVerbs("POST"), Route("SelecionarTransacaoDevolucao")]
        public SelRegistro? SelecionarTransacaoDevolucaoPecasGrupo(FatTipoTransacao? tipoTransacao)
        {
            // The transaction type may be null and is passed as is; it uses the fixed arguments 1
            // and false, where the purchases picker uses 3.
            var seltransacao = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 1, false);
            seltransacao.execute();
            return seltransacao;
        }
    }
}
