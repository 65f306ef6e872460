/*
 * Exposes the open-service parts report, saves and loads each user's filter defaults, and offers a
 * department picker. Filters are saved as JSON with null properties dropped and read back by
 * deserializing the stored string, so save and load must use the same route key.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Gerencial.Pecas
{
    [Route("ConsultaGerencial/Pecas/AtendimentosAbertos")]
    [ApiController]
    public class PecasAtendimentosAbertosController : ControllerBase
    {
        [AcceptVerbs("POST"), Route("")]
        public ActionResult<List<PecasAtendimentosAbertosModel>> ConsultaAtendimentosAbertos(GerencialConsultaModel? consultaGerencialConsulta, bool mock = false)
        {
            var pecasAtend = new PecasAtendimentosAbertosModulo();
            try
            {
                // The request model may be null and is passed to the module as is; any exception
                // becomes a 400 with its message.
                return Ok(pecasAtend.ConsultaPecasAtendimentosAbertos(consultaGerencialConsulta, mock));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [AcceptVerbs("POST"), Route("Analitico")]
        public ActionResult<List<PecasAtendimentosAbertosAnaliticoModel>> ConsultaAtendimentosAbertosAnalitico(ConsultaPecasAtendimentosAbertosItensModel consultaGerencialConsulta)
        {
            var pecasItens = new PecasAtendimentosAbertosModulo();
            try
            {
                return Ok(pecasItens.ConsultaPecasAtendimentosAbertosItens(consultaGerencialConsulta));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [AcceptVerbs("POST"), Route("GravaFiltros")]
        public bool GravaFiltrosPecasAtendimentoAbertos(GravaFiltrosPecasAtendimentosAbertos filtro)
        {
            // Splits empresaRevenda into the company and branch codes that, with the route and
            // user, pick the stored filter.
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int codigoEmpresa, out int codigoRevenda);
            // Null properties are left out of the JSON, so on load they keep whatever default the
            // filter type gives them.
            return GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Pecas/AtendimentosAbertos", filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.pecasAtendimentoAberto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        [AcceptVerbs("POST"), Route("ObterFiltros")]
        public FiltrosPecasAtendimentosAbertos ObterFiltrosPecasAtendimentoAbertos(GerencialFiltroPadraoModel filtro)
        {
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int codigoEmpresa, out int codigoRevenda);
            // The literal key must equal the one in GravaFiltros or the saved filter is not found;
            // this ObterDefault overload returns the stored text, which is deserialized here.
            return JsonConvert.DeserializeObject<FiltrosPecasAtendimentosAbertos>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Pecas/AtendimentosAbertos", filtro.codigoUsuario, 0));
        }

        [AcceptVerbs("POST"), Route("SelecionarDepartamento")]
        public SelRegistro? SelecionarDepartamentoPecasAtendimentosAbertos(GerDepartamento departamento)
        {
            // Builds the department selection from the posted fields with fixed arguments 0 and
            // true; execute runs it, and the same object is returned after it runs.
            var seldepartamento = GerDepartamento.SelRegistroGerDepartamento(departamento, 0, true);
            seldepartamento.execute();
            return seldepartamento;
        }
    }
}
