/*
 * Exposes the budget consultation screen as POST endpoints under Oficina/Orcamento/Consulta, each
 * action passing its bound arguments straight to a module method and wrapping the result in Ok.
 * Screen setup, search, detail and SMS sending go through one module instance held for the
 * controller's lifetime. The department and reason lookups and the cancellations instead build a
 * new GerDepartamentoModulo, GerMotivoModulo or CancelaOrcamentoModulo on each call. No action
 * catches exceptions or checks its input here.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Orcamento
{
    [Route("Oficina/Orcamento/Consulta"), ApiController]
    public class OfiConsultaOrcamentoController : MelveLinControllerBase<OfiConsultaOrcamentoController>
    {
        /// <summary>
        /// Built by a field initializer, so it lives as long as the controller; ASP.NET Core
        /// creates a controller per request by default, so requests do not share this instance.
        /// </summary>
        private readonly OfiConsultaOrcamentoModulo modulo = new OfiConsultaOrcamentoModulo();

        /// <summary>
        /// Retorna os parametros necessarios para inicializar a tela de consulta de orçamento
        /// </summary>
        [HttpPostBeltaro("InicializaTela")]
        public ActionResult<InicializaOrcamentoModel> InicializaTela(int empresa, int revenda, int usuario)
        {
            return Ok(modulo.InicializaTela(empresa, revenda, usuario));
        }

        /// <summary>
        /// Retorna o Select Registro de Departamento
        /// </summary>
        [HttpPostBeltaro("SelRegistroDepartamento")]
        public ActionResult<SelRegistro> SelRegistroDepartamento(ConsultaDepartamentoRequest pFiltro)
        {
            // The second argument is fixed at false here, while the motive lookups below pass true
            // or false each; keep each endpoint's flag as it is when copying an action.
            return Ok(new GerDepartamentoModulo().SelRegistroDepartamentos(pFiltro, false));
        }

        /// <summary>
        /// Retorna o Select Registro de Motivo
        /// </summary>
        [HttpPostBeltaro("SelRegistroMotivo")]
        public ActionResult<SelRegistro> SelRegistroMotivo(GerMotivoSelRegistro pFiltro)
        {
            // Unlike the other motive lookups, this calls a static method on GerMotivoModulo, with
            // true and 0 fixed as extra arguments.
            return Ok(GerMotivoModulo.SelRegistroMotivo(pFiltro, true, 0));
        }

        /// <summary>
        /// Retorna o Select Registro de Motivo Não Aprovação
        /// </summary>
        [HttpPostBeltaro("SelRegistroMotivoNaoAprovacao")]
        public ActionResult<SelRegistro> SelRegistroOfiMotivoNaoAprovacao(GerMotivoSelRegistro pFiltro)
        {
            return Ok(new GerMotivoModulo().SelRegistroOfiMotivoNaoAprovacao(pFiltro, true));
        }

        /// <summary>
        /// Faz a procura de orçamento
        /// </summary>
        [HttpPostBeltaro("Procurar")]
        public ActionResult<List<OfiConsultaOrcamentoModel>> Procurar(FiltroConsultaOrcamentoModel pFiltro)
        {
            // Procurar and DadosOrcamento both take FiltroConsultaOrcamentoModel and pass null as
            // the second argument, so one filter shape serves both the list search and the
            // single-budget detail.
            return Ok(modulo.Procurar(pFiltro, null));
        }

        /// <summary>
        /// Retorna os dados de um orcamento
        /// </summary>
        [HttpPostBeltaro("DadosOrcamento")]
        public ActionResult<DadosConsultaOrcamentoModel> DadosOrcamento(FiltroConsultaOrcamentoModel pFiltro)
        {
            return Ok(modulo.DadosOrcamento(pFiltro, null));
        }

        /// <summary>
        /// Usado para enviar /reenviar um SMS
        /// </summary>
        [HttpPostBeltaro("EnviarSms")]
        public ActionResult<bool> EnviarSms(EnviarSmsConsultaOrcamentoModel pFiltro)
        {
            return Ok(modulo.EnviarSms(pFiltro));
        }

        /// <summary>
        /// Retorna o Select Registro de Motivo
        /// </summary>
        [HttpPostBeltaro("SelRegistroMotivoCancelamento")]
        public ActionResult<SelRegistro> SelRegistroMotivoCancelamento(GerMotivoSelRegistro pFiltro)
        {
            return Ok(new GerMotivoModulo().SelRegistroMotivoCancelamento(pFiltro, false));
        }

        /// <summary>
        /// Cancelar Orçamento
        /// </summary>
        [HttpPostBeltaro("CancelarOrcamento")]
        public ActionResult<bool> CancelarOrcamento(OfiConsultaOrcamentoModel pOrcamento, int pUsuario, bool pChamadaExterna)
        {
            // With ApiController the complex model is read from the request body, while pUsuario
            // and pChamadaExterna, being simple types, are bound from the query string.
            return Ok(new CancelaOrcamentoModulo().CancelarOrcamento(pOrcamento, pUsuario, pChamadaExterna));
        }

        /// <summary>
        /// Cancelar uma lista de orçamentos
        /// </summary>
        [HttpPostBeltaro("CancelarListaOrcamento")]
        public ActionResult<bool> CancelarListaOrcamento(List<OfiConsultaOrcamentoModel> pListaOrcamento, int pUsuario, bool pChamadaExterna)
        {
            // Same binding as the single cancellation: the list comes from the body, and the user
            // and external-call flag come from the query string.
            return Ok(new CancelaOrcamentoModulo().CancelarListaOrcamento(pListaOrcamento, pUsuario, pChamadaExterna));
        }
    }
}
