/*
 * Stores and returns the workshop-wide parameters, such as the departamentos list, which the
 * mechanic controller reads under the key ConsultaGerencial/Oficina/Parametros. It also offers a
 * department selection lookup. Saved parameters are kept per company, dealer and user, with the
 * two codes split from empresaRevenda.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    [Route("ConsultaGerencial/Oficina/Parametros")]
    [ApiController]
    public class OficinaParametrosController : ControllerBase
    {
        [HttpPost]
        [Route("GravaFiltros")]
        public bool GravaFiltrosOficinaParametros(GravaFiltrosOficinaParametros filtro)
        {
            int codigoEmpresa, codigoRevenda;
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out codigoEmpresa, out codigoRevenda);

            // This key literal must stay identical to the one the mechanic controller reads, or
            // saved departments stop reaching its queries. Null properties are left out of the
            // stored JSON.
            return GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.oficinaParametros, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        [HttpPost]
        [Route("ObterFiltros")]
        public FiltrosOficinaParametros ObterFiltrosOficinaParametros(GerencialFiltroPadraoModel filtro)
        {
            int codigoEmpresa, codigoRevenda;
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out codigoEmpresa, out codigoRevenda);

            // Returns null instead of a default object when nothing usable is stored; the mechanic
            // queries substitute their own default in that case.
            return JsonConvert.DeserializeObject<FiltrosOficinaParametros>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario));
        }

        [HttpPost]
        [Route("SelecionarDepartamento")]
        public SelRegistro SelecionarDepartamentoOficinaParametros(GerDepartamento departamento)
        {
            // The selection is built from the posted department and then executed before it is
            // returned, so the response carries the object after execute has run.
            SelRegistro dados = GerDepartamento.SelRegistroGerDepartamento(departamento, 0, true);
            dados.execute();

            return dados;
        }
    }
}
