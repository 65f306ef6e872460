/*
 * Supplies the lookups and the search behind an advanced contact query. It provides selection
 * lists of empresa/revenda, departments, call-center users and consultants, then the contact
 * search itself and a query of comparecimentos. The controller keeps no fields: every action
 * builds the module it needs, or calls a static method, for that one request. Each action passes
 * the body model through with fixed literal arguments and returns the module's result with 200.
 * Any exception is turned by the error mapper into the status and body sent back, with 500 when
 * the mapper gives no status.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.GestaoPosVendas
{
    [Route("GestaoPosVendas/Agendamento/ConsultaAvancada")]
    [ApiController]
    public class OficinaAgendamentoConsultaAvancadaController : ControllerBase
    {
        /// <summary>
        /// Bound from the body by [ApiController] inference, as every complex parameter in this
        /// controller is.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(SelRegistroRevendaSimplificadoRequest model)
        {
            try
            {
                // The literal true is forwarded unchanged, so every request through this route
                // uses it.
                return Ok(new GerRevendaModulo().SelRegistroRevendaSimplificado(model, true));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro model)
        {
            try
            {
                // A static call with the literals 2 and true fixed for this route. Callers cannot
                // vary them.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, 2, true));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroCallCenter")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCallCenter(GerUsuarioSelRegistroModel pFiltro)
        {
            try
            {
                // A new GerUsuario per call, with false and 1 passed unchanged on every request.
                return Ok(new GerUsuario().GerUsuarioSelRegistro(pFiltro, false, 1));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroConsultor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroConsultor(SelRegistroVendedorDepartamentoRequest pFiltro)
        {
            try
            {
                // The consultant list comes from the FatVendedorModulo department lookup, with its
                // flag fixed to false.
                return Ok(new MelveLin.Faturamento.Modulo.FatVendedorModulo().SelRegistroVendedorDepartamento(pFiltro, false));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("Consulta")]
        [ProducesResponseType(200, Type = typeof(ProcurarContatoAvancadoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ProcurarContatoAvancadoResult> Consulta(ProcurarContatoAvancadoRequest model)
        {
            try
            {
                // The request model is passed straight through. Any rejection, including the
                // documented 412, can reach the caller only as a status chosen by the error
                // mapper.
                return Ok(new MelveLin.CRM.Modulo.CacContatoModulo().ProcurarContatoAvancado(model));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// AcceptVerbs("POST") limits this route to POST, like HttpPost on the other actions. The
        /// 412 and 503 entries only describe responses for API metadata; the action sends whatever
        /// status the mapper reports.
        /// </summary>
        [AcceptVerbs("POST"), Route("ObterComparecimentos")]
        [ProducesResponseType(200, Type = typeof(ObterComparecimentoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterComparecimentoResult> ObterComparecimentos(ObterComparecimentoRequest request)
        {
            try
            {
                // Builds its own CacContatoModulo, separate from the one created in Consulta.
                return Ok(new MelveLin.CRM.Modulo.CacContatoModulo().ObterComparecimentos(request));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // For example, a mapped result with StatusCode 503 is sent as 503, while one with
                // no status is sent as 500.
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }
    }
}
