/*
 * Serves advance (adiantamento) queries for vehicles: every action builds its own
 * AdiantamentoModulo, hands it the bound request and returns the module's answer with status 200.
 * The controller stores nothing, so no state carries over between calls. Three actions turn any
 * exception into the ObjectResult from ExceptionManager.RetornaMensagemDeErro.
 * PodeUsarAdiantamentoDeOutroCliente instead answers 400 with a warning text from the Conexao
 * instance.
 */
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Swashbuckle.AspNetCore.Filters;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.DTO.Responses;

namespace MelveLin.Controllers.Veiculos
{
	[Route("Veiculos/Adiantamento")]
	[ApiController]
	public class AdiantamentoController : ControllerBase
	{
		[AcceptVerbs("POST")]
		[Route("ListaAdiantamentosFI")]
		
		[ProducesResponseType(200, Type = typeof(List<AdiantamentoFIResponse>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<AdiantamentoFIResponse>> ListaAdiantamentosFI(ListaAdiantamentoFIRequest Payload)
		{
			try
			{
				return Ok(new AdiantamentoModulo().ListaAdiantamentoFI(Payload));
			}
			catch (Exception ex)
			{
				ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// Uses the status code the error handler chose, falling back to 500 when it left
				// StatusCode null; the other handlers here repeat this pattern.
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}
		/// <summary>
		/// The trailing route segment is optional; when the URL omits it,
		/// retornaAdiantamentosNegativos keeps its default of false.
		/// </summary>
		[HttpPost("SelecionarAdiantamentos/{retornaAdiantamentosNegativos?}")]
		[SwaggerRequestExample(typeof(AdiantamentoRequest), typeof(AdiantamentoRequestModelExample))]
		public ActionResult<AdiantamentoResult> SelecionarAdiantamentos(AdiantamentoRequest pFiltros, bool retornaAdiantamentosNegativos = false)
		{
			try
			{
				// Here the filters go to the module's constructor, not to the method, so they are
				// in place before SelecionarAdiantamentos runs.
				var modulo = new AdiantamentoModulo(pFiltros);
				var retorno = modulo.SelecionarAdiantamentos(retornaAdiantamentosNegativos);
				return Ok(retorno);
			}
			catch (Exception ex)
			{
				ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);

			}
		}

		[HttpGet("PodeUsarAdiantamentoDeOutroCliente/{Usuario}")]
		public ActionResult<bool> PodeUsarAdiantamentoDeOutroCliente(int Usuario)
		{
			try
			{
				return Ok(new AdiantamentoModulo().PodeUsarAdiantamentoDeOutroCliente(Usuario));
			}
			catch (Exception ex)
			{
				// Unlike its siblings, this action reports every failure as 400 rather than with a
				// status chosen by the error handler.
				return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(ex));
			}
		}

		[AcceptVerbs("POST")]
		[Route("ValidaSelecaoAdiantamento")]

		[ProducesResponseType(200, Type = typeof(bool))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<bool> ValidaSelecaoAdiantamento(ValidaAdiantamentos request)
		{
			try
			{
				return Ok(new AdiantamentoModulo().ValidaSelecaoAdiantamento(request));
			}
			catch (Exception ex)
			{
				ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}
	}

}
