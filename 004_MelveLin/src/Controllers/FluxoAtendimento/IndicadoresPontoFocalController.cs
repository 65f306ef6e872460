/*
 * Exposes the queries of IndicadoresPontoFocalModulo over HTTP as thin wrappers: each action
 * passes its bound inputs unchanged to the one module instance held by the controller and wraps
 * the result in a 200 response. Every action shares the same failure path. It catches any
 * exception, asks ExceptionManager.RetornaMensagemDeErro to translate it, and answers with the
 * status that call reports, or 500 when it reports none. No action validates, caches or reshapes
 * data itself, so the module alone decides behaviour and result shapes.
 */
using MelveLin.ExceptionManager;
using MelveLin.Modulos.DealerQualification;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.DealerQualification;
using Microsoft.AspNetCore.Authorization;
using Swashbuckle.AspNetCore.Filters;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{   
    /// <summary>
    /// All routes sit under the IndicadorPontoFocal prefix. [ApiController] binds complex
    /// parameters such as the request DTOs from the JSON body and simple ones like the bool flags
    /// from the query string, and it rejects an invalid model with 400 before any action body runs.
    /// </summary>
    [Route("IndicadorPontoFocal")]
    [ApiController]
    public class IndicadoresPontoFocalController : ControllerBase
    {
        /// <summary>
        /// The module is created with the controller, and ASP.NET Core builds a new controller for
        /// each request by default, so each request gets its own module instance.
        /// </summary>
        private readonly IndicadoresPontoFocalModulo modulo = new IndicadoresPontoFocalModulo();

        /// <summary>
        /// The response type attributes only describe the 200, 412 and 500 shapes for the OpenAPI
        /// document; on failure, the actual code and body come from RetornaMensagemDeErro.
        /// </summary>
        [HttpPost("SeguroEDespachante")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroPontoFocal(SelRegistroFiSeguroDespachante pFiltro)
        {
            try
            {
                // Ok wraps whatever the module returns; with the default output formatters, a null
                // result is written as 204 rather than 200.
                return Ok(modulo.SelRegistroPontoFocal(pFiltro));
            }
            catch (System.Exception ex)
            {
                // Every exception from the module is caught here, so none reaches the framework's
                // error handling; RetornaMensagemDeErro decides the status and body.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable: when it reports 412, the caller gets 412 with
                // erro.Value, and when it is null the response falls back to 500 with the same
                // Value.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        
        /// <summary>
        /// The request comes from the body, while novoVarejo, usados and vendasCorp come from the
        /// query string, as in ?novoVarejo=true&amp;usados=false; a flag left out binds as false.
        /// </summary>
        [HttpPost("ExecutaProcesso")]
        [ProducesResponseType(200, Type = typeof(List<IndicadorInfo>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IndicadorInfo>> ExecutaProcesso(ExecutaProcessoRequest request, bool novoVarejo, bool usados, bool vendasCorp)
        {
            try
            {
                // The three flags are passed positionally, so their order here must match the
                // module's parameter order.
                return Ok(modulo.ExecutaProcesso(request, novoVarejo, usados, vendasCorp));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // This gives the same result as the ?? form used in the other actions: a reported
                // status is cast from int? to int, otherwise 500.
                return StatusCode(erro.StatusCode != null ? (int)erro.StatusCode : 500, erro.Value);
            }
        }

        /// <summary>
        /// The {indice} route segment binds to the indice parameter as a string, so any segment
        /// text reaches the module unchecked; the body and the three query flags bind as in
        /// ExecutaProcesso.
        /// </summary>
        [HttpPost("DetalhaIndicesProvidencia/{indice}")]
        [ProducesResponseType(200, Type = typeof(List<RetornoDetalhamentoComProvidencia>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoDetalhamentoComProvidencia>> ExecutaDetalhamentoProvidencia(ExecutaProcessoRequest request, string indice, bool novoVarejo, bool usados, bool vendasCorp)
        {
            try
            {
                // indice goes second, between the request and the flags, in every DetalhaIndices
                // call.
                return Ok(modulo.ExecutaDetalhamentoProvidencia(request, indice, novoVarejo, usados, vendasCorp));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode != null ? (int)erro.StatusCode : 500, erro.Value);
            }
        }

        /// <summary>
        /// Binding is the same as in DetalhaIndicesProvidencia; only the module method and the
        /// result element type differ.
        /// </summary>
        [HttpPost("DetalhaIndicesSituacao/{indice}")]
        [ProducesResponseType(200, Type = typeof(List<RetornoDetalhamentoUm>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoDetalhamentoUm>> ExecutaDetalhamentoUm(ExecutaProcessoRequest request, string indice, bool novoVarejo, bool usados, bool vendasCorp)
        {
            try
            {
                return Ok(modulo.ExecutaDetalhamentoUm(request, indice, novoVarejo, usados, vendasCorp));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Binding is again the same as in the other DetalhaIndices routes, with indice taken from
        /// the path.
        /// </summary>
        [HttpPost("DetalhaIndicesVeiculo/{indice}")]
        [ProducesResponseType(200, Type = typeof(List<RetornoDetalhamentoDois>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoDetalhamentoDois>> ExecutaDetalhamentoDois(ExecutaProcessoRequest request, string indice, bool novoVarejo, bool usados, bool vendasCorp)
        {
            try
            {
                return Ok(modulo.ExecutaDetalhamentoDois(request, indice, novoVarejo, usados, vendasCorp));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode != null ? (int)erro.StatusCode : 500, erro.Value);
            }
        }

        /// <summary>
        /// This route has no indice segment, so the module receives only the body and the three
        /// query flags.
        /// </summary>
        [HttpPost("DetalhaIndiceNegociacao")]
        [ProducesResponseType(200, Type = typeof(List<RetornoDetalhamentoComNegociacao>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoDetalhamentoComNegociacao>> ExecutaDetalhamentoNegociacao(ExecutaProcessoRequest request, bool novoVarejo, bool usados, bool vendasCorp)
        {
            try
            {
                return Ok(modulo.ExecutaDetalhamentoNegociacao(request, novoVarejo, usados, vendasCorp));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Binding is the same as in DetalhaIndiceNegociacao: a body and three query flags, with no
        /// path segment.
        /// </summary>
        [HttpPost("DetalhaIndiceProvidenciaDois")]
        [ProducesResponseType(200, Type = typeof(List<RetornoDetalhamentoComProvidenciaDois>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoDetalhamentoComProvidenciaDois>> ExecutaDetalhamentoProvidenciaDois(ExecutaProcessoRequest request, bool novoVarejo, bool usados, bool vendasCorp)
        {
            try
            {
                return Ok(modulo.ExecutaDetalhamentoProvidenciaDois(request, novoVarejo, usados, vendasCorp));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The total-based details take no flags, so the module is given nothing but the request
        /// body.
        /// </summary>
        [HttpPost("DetalhaIndiceTotalEstoque")]
        [ProducesResponseType(200, Type = typeof(List<RetornoTotalEstoque>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoTotalEstoque>> ExecutaDetalhamentoTotalEstoque(ExecutaProcessoRequest request)
        {
            try
            {
                return Ok(modulo.ExecutaDetalhamentoTotalEstoque(request));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Binding is the same as in DetalhaIndiceTotalEstoque: the body only.
        /// </summary>
        [HttpPost("DetalhaIndiceTotalVendas")]
        [ProducesResponseType(200, Type = typeof(List<RetornoTotalVendas>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoTotalVendas>> ExecutaDetalhamentoTotalVendas(ExecutaProcessoRequest request)
        {
            try
            {
                return Ok(modulo.ExecutaDetalhamentoTotalVendas(request));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// This action also binds from the body only; the module call is its sole work.
        /// </summary>
        [HttpPost("DetalhaIndiceTotalEstoqueObsoleto")]
        [ProducesResponseType(200, Type = typeof(List<RetornoTotalEstoqueObsoleto>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoTotalEstoqueObsoleto>> ExecutaDetalhamentoTotalEstoqueObsoleto(ExecutaProcessoRequest request)
        {
            try
            {
                return Ok(modulo.ExecutaDetalhamentoTotalEstoqueObsoleto(request));
            }
            catch (System.Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

		/// <summary>
		/// This is the only GET action; it takes no input and returns the module's
		/// RetornaAgendamento list as is.
		/// </summary>
		[HttpGet("RetornoConfiguracaoAgendamento")]
		[ProducesResponseType(200, Type = typeof(List<RetornoAgendamento>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<RetornoAgendamento>> RetornaAgendamento()
		{
			try
			{
				return Ok(modulo.RetornaAgendamento());
			}
			catch (System.Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// The error handling is identical to the POST actions, so a failing lookup here
				// also yields the reported status or 500.
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}
	}
}
