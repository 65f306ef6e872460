/*
 * Serves the FI proposal query screen with department and seller lookups, a list of a company's
 * table columns, and the proposal search itself. Each action forwards its input to a module and
 * returns 200 Ok with the result. Any exception becomes a 400 BadRequest whose body is the user
 * message from Conexao.GetInstance().RetornaMensagemUsuario. The class derives from ControllerBase
 * directly and has no class-level exception filter.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    [Route("Veiculos/ConsultasRelatorios/ConsultaPropostasFI")]
    [ApiController]
    public class ConsultaPropostasFIController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance and used by the column-list and search actions;
        /// the two lookups call static members instead.
        /// </summary>
        private ConsultaPropostasFIModulo modulo = new ConsultaPropostasFIModulo();

        [AcceptVerbs("POST")]
        [Route("SelRegistroGerDepartamento")]
        public ActionResult SelRegistroGerDepartamentoModulo(GerDepartamentoModuloSelRegistro model)
        {
            // Called with the filter only, whereas ConsultaFinanceiraPropostaController also
            // passes 2 to this method.
            try { return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model)); }
            catch (Exception e) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e)); }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor")]        
        public ActionResult SelRegistroVendedor(MelveLin.Faturamento.Modulo.FatVendedorModulo pFiltro)
        {
            // The request body binds directly to a FatVendedorModulo instance, which is then given
            // to that type's static SelRegistroVendedor as its filter.
            try { return Ok(MelveLin.Faturamento.Modulo.FatVendedorModulo.SelRegistroVendedor(pFiltro)); }
            catch (Exception e) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e)); }
        }

        [AcceptVerbs("GET")]
        [Route("GetListaColunasTabela/{Empresa}")]        
        public ActionResult GetListaColunasTabela(int Empresa)
        {
            // Empresa comes from the last path segment and selects the company whose column list
            // is returned.
            try { return Ok(modulo.GetListaColunasTabela(Empresa)); }
            catch (Exception e) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e)); }
        }

        [AcceptVerbs("POST")]
        [Route("Procurar")]
        [ProducesResponseType(200, Type = typeof(RetornoConsultaPropostaFIModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<System.Collections.Generic.List<RetornoConsultaPropostaFIModel>> Procurar(ConsultaPropostasFIModel model)
        {
            // A failed search takes the same catch as the other actions and comes back as 400 with
            // the user message.
            try { return Ok(modulo.ProcurarProposta(model)); }
            catch (Exception e) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e)); }
        }
    }
}
