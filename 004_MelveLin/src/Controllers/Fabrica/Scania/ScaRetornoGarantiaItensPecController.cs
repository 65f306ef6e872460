/*
 * Serves CRUD endpoints for ScaRetornoGarantiaItensPec records: list, fetch by identifier, create,
 * update and delete. Each action forwards its bound input to the controller's
 * ScaRetornoGarantiaItensPecService and returns the service result unchanged with status 200.
 * Every action uses the same catch pattern. It hands any exception to the shared exception manager
 * and replies with the status and body it produces.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.Scania
{
	[Route("Fabrica.Scania/ScaRetornoGarantiaItensPec/ScaRetornoGarantiaItensPec")]
	[ApiController]
	public class ScaRetornoGarantiaItensPecController : ControllerBase
	{
		private const string rota = "Fabrica.Scania/ScaRetornoGarantiaItensPec/ScaRetornoGarantiaItensPec";
		/// <summary>
		/// The service is built by the field initializer, not injected, so every controller
		/// instance, created per request by ASP.NET Core, owns a separate service object.
		/// </summary>
		private readonly ScaRetornoGarantiaItensPecService modulo = new();
		
		/// <summary>
		/// The 412 and 500 response types listed here are documentation metadata only; they do not
		/// change what the action returns.
		/// </summary>
		[AcceptVerbs("GET")]
		[Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<ScaRetornoGarantiaItensPecModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<ScaRetornoGarantiaItensPecModel>> ListaRegistrosScaRetornoGarantiaItensPec()
		{
			try
			{
				
				// An empty list from the service still produces a 200 response.
				return Ok(modulo.ObterListaScaRetornoGarantiaItensPec());
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// When the manager's result has no StatusCode the response is 500. Otherwise its
				// code is used as is, so a 412 result returns 412 with Value as the body.
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		/// <summary>
		/// The identifier model is read from the request body, which is why this lookup is a POST
		/// rather than a GET.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(ScaRetornoGarantiaItensPecModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ScaRetornoGarantiaItensPecModel> ObtemRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecBaseModel Identificador)
		{
			try
			{
				
				return Ok(modulo.ObterRegistroScaRetornoGarantiaItensPec(Identificador));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		[AcceptVerbs("POST")]
		[Route("CriaRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> CriaRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecModel Registro)
		{
			try
			{
				return Ok(modulo.CriaRegistroScaRetornoGarantiaItensPec(Registro));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		[AcceptVerbs("PUT")]
		[Route("AlteraRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> AlteraRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecEstruturaUpdateModel Registro)
		{
			try
			{
				// NovosDadosRegistro goes first and IdentificadorRegistro second. Swapping them
				// would require the service signature to change too.
				return Ok(modulo.AlteraRegistroScaRetornoGarantiaItensPec(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		/// <summary>
		/// IdRetornoGarantiaItensPec is bound from the route segment. A non-numeric segment fails
		/// binding, and [ApiController] rejects the request with 400 before the action body
		/// executes.
		/// </summary>
		[AcceptVerbs("DELETE")]
		[Route("ExcluiRegistro/{IdRetornoGarantiaItensPec}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroScaRetornoGarantiaItensPec(long IdRetornoGarantiaItensPec)
		{
			try
			{
				return Ok(modulo.ExcluiRegistroScaRetornoGarantiaItensPec(IdRetornoGarantiaItensPec));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}
		
	}
}
