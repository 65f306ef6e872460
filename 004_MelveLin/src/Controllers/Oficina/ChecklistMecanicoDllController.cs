/*
 * Exposes two POST endpoints under Oficina/ChecklistMecanicoDll that pass the request body to one
 * module instance and return its result as 200. Any exception is turned by ExceptionManager into
 * an error body with a status code.
 */
using System;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    [ApiController]
	[Route("Oficina/ChecklistMecanicoDll")]
	public class ChecklistMecanicoDllController : MelveLinControllerBase<ChecklistMecanicoDllController>
	{
		/// <summary>
		/// The module is created together with the controller and shared by both actions, rather
		/// than being injected.
		/// </summary>
		private readonly ChecklistMecanicoDllModulo _Modulo = new();

		[HttpPost("ObterChecklistMecanico")]
		[ProducesResponseType(200, Type = typeof(ObterChecklistMecanicoResponse))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ObterChecklistMecanicoResponse> ObterChecklistMecanico(ObterChecklistMecanicoRequest request)
		{
			try
			{
				return Ok(_Modulo.ObterChecklistMecanico(request));
			}
			catch (Exception ex)
			{
				var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// If the error result has no status code, GetValueOrDefault falls back to 500,
				// which matches the declared error response. For example, a null StatusCode gives
				// a 500 whose body is retornoErro.Value.
				return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);;
			}
		}

		[HttpPost("ManterChecklistMecanico")]
		[ProducesResponseType(200, Type = typeof(ManterChecklistMecanicoResponse))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ManterChecklistMecanicoResponse> ManterChecklistMecanico(ManterChecklistMecanicoRequest request)
		{
			try
			{
				return Ok(_Modulo.ManterChecklistMecanico(request));
			}
			catch (Exception ex)
			{
				var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// Same fallback as the read action: a missing status code becomes 500.
				return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);;
			}
		}
	}
}
