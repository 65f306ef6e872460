/*
 * Exposes HTTP endpoints to list, fetch, create, update and delete ScaRetornoGarantiaItensOc
 * records. Each action passes its input straight to the controller's own
 * ScaRetornoGarantiaItensOcService and wraps the result in a 200 response. No action validates or
 * reshapes data itself. Any exception is caught and turned into a status code and body by the
 * shared exception manager.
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
	[Route("Fabrica/Scania/ScaRetornoGarantiaItensOc/ScaRetornoGarantiaItensOc")]
	[ApiController]
	public class ScaRetornoGarantiaItensOcController : ControllerBase
	{
		private const string rota = "Fabrica/Scania/ScaRetornoGarantiaItensOc/ScaRetornoGarantiaItensOc";
		/// <summary>
		/// The field initializer creates the service instead of taking it by injection, so each
		/// controller instance, which ASP.NET Core builds per request, gets a fresh service object.
		/// </summary>
		private readonly ScaRetornoGarantiaItensOcService modulo = new();
		
		/// <summary>
		/// The ProducesResponseType attributes only describe responses for API documentation; the
		/// codes actually sent come from Ok and the catch block.
		/// </summary>
		[AcceptVerbs("GET")]
		[Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<ScaRetornoGarantiaItensOcModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<ScaRetornoGarantiaItensOcModel>> ListaRegistrosScaRetornoGarantiaItensOc()
		{
			try
			{
				
				// Whatever the service returns, including an empty list, goes out as 200.
				return Ok(modulo.ObterListaScaRetornoGarantiaItensOc());
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// The exception manager picks the status, and a null StatusCode falls back to 500.
				// For example, a result carrying 412 yields 412 with its Value as the body, while
				// one with no code yields 500.
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		/// <summary>
		/// POST is used for a read so the identifying model can travel in the request body, where
		/// [ApiController] binds complex parameters by default.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(ScaRetornoGarantiaItensOcModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ScaRetornoGarantiaItensOcModel> ObtemRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcBaseModel Identificador)
		{
			try
			{
				
				return Ok(modulo.ObterRegistroScaRetornoGarantiaItensOc(Identificador));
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
		public ActionResult<string> CriaRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcModel Registro)
		{
			try
			{
				return Ok(modulo.CriaRegistroScaRetornoGarantiaItensOc(Registro));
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
		public ActionResult<string> AlteraRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcEstruturaUpdateModel Registro)
		{
			try
			{
				// The update wrapper is split into new data and identifier, in that order,
				// matching the service's parameter order.
				return Ok(modulo.AlteraRegistroScaRetornoGarantiaItensOc(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		/// <summary>
		/// The id comes from the URL segment; text that does not parse as a long fails model
		/// binding, and [ApiController] answers 400 before the action runs.
		/// </summary>
		[AcceptVerbs("DELETE")]
		[Route("ExcluiRegistro/{IdRetornoGarantiaItensOc}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroScaRetornoGarantiaItensOc(long IdRetornoGarantiaItensOc)
		{
			try
			{
				return Ok(modulo.ExcluiRegistroScaRetornoGarantiaItensOc(IdRetornoGarantiaItensOc));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}
		
	}
}
