/*
 * Exposes the detailed workshop sales report and its saved filters over HTTP POST. The query route
 * hands everything, including the mock flag, to OficinaVendasDetalhadoModulo and turns any
 * exception into a 400 carrying the exception message. The filter routes split empresaRevenda into
 * empresa and revenda and write or read JSON through GerDefault under the literal route path.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Gerencial.Modulos.Oficina;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    [ApiController]
    [Route("ConsultaGerencial/Oficina/VendasDetalhado")]
    public class OficinaVendasDetalhadoController : ControllerBase
    {


        /// <summary>
        /// Consulta dos dados de vendas detalhados da Oficina
        /// </summary>
        [HttpPost("")]
        public ActionResult<List<OficinaVendasDetalhadoModel>> ConsultaOficinaVendasDetalhado(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            try
            {
                OficinaVendasDetalhadoModulo oficinaVendasDetalhado = new OficinaVendasDetalhadoModulo();

                // mock is passed straight to the module; the controller does no row mapping or
                // mock handling of its own here.
                var vendas = oficinaVendasDetalhado.ConsultaVendasDetalhado(consultaGerencialConsulta,mock);

                return Ok(vendas);
            }

            catch (Exception error)
            {

                // Any exception becomes a 400 whose body is the fixed prefix followed by
                // error.Message.
                return StatusCode(400, "Erro ao efetuar processamento: " + error.Message);
            }
        }

        /// <summary>
        /// Gravar informações os filtros sobre Vendas de Oficina
        /// </summary>
        /// <code>filtro.oficinaVendasDetalhado</code>
        /// <response code="200">Caso sucesso valor verdadeiro é retornado.</response>
        /// <response code="412">
        /// Precondition Failed - Essa falha pode ser causada por erros ou exceções de sistema. 
        /// </response>
        [HttpPost("GravaFiltros")]
        public bool GravaFiltrosOficinaVendasDetalhado(GravaFiltrosOficinaVendasDetalhado filtro)
        {

            int empresa, revenda;
            GeralUtils geralUtils = new GeralUtils();
            geralUtils.DesmontaEmpRev(filtro.empresaRevenda, out empresa, out revenda);

            // The key is the same literal as the class route and the ObterFiltros read, and all
            // three must match for saved filters to be found. Null properties are omitted from the
            // stored JSON.
            return GerDefault.GravaDefault((int)empresa, (int)revenda, "ConsultaGerencial/Oficina/VendasDetalhado", filtro.codigoUsuario,
                JsonConvert.SerializeObject(filtro.oficinaVendasDetalhado, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                }));
        }


        /// <summary>
        /// Obter informações os filtros sobre Vendas de Oficina
        /// </summary>
        /// <code>filtro.oficinaVendasDetalhado</code>
        /// <response code="200">Caso sucesso valor verdadeiro é retornado.</response>
        /// <response code="412">
        /// Precondition Failed - Essa falha pode ser causada por erros ou exceções de sistema. 
        /// </response>
        [HttpPost("ObterFiltros")]
        public FiltrosOficinaVendasDetalhado ObterFiltrosOficinaVendasDetalhado(GerencialFiltroPadraoModel filtro)
        {

            int empresa, revenda;
            GeralUtils geralUtils = new GeralUtils();
            geralUtils.DesmontaEmpRev(filtro.empresaRevenda, out empresa, out revenda);


            // Deserializes whatever JSON is stored under that key for the user and branch, with no
            // fallback object.
            return JsonConvert.DeserializeObject<FiltrosOficinaVendasDetalhado>(
                        GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/VendasDetalhado", filtro.codigoUsuario));
        }
    }
}
