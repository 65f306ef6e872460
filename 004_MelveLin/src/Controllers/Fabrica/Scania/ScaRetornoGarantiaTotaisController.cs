/*
 * Provides list, fetch, create, update and delete endpoints for ScaRetornoGarantiaTotais records.
 * Each action delegates to the controller's ScaRetornoGarantiaTotaisService and returns the
 * service result as a 200 response without changing it. All five actions share one error path. Any
 * exception goes to the shared exception manager, whose result supplies the status code and body
 * of the reply.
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
	[Route("Fabrica/Scania/ScaRetornoGarantiaTotais/ScaRetornoGarantiaTotais")]
	[ApiController]
	public class ScaRetornoGarantiaTotaisController : ControllerBase
	{
		private const string rota = "Fabrica/Scania/ScaRetornoGarantiaTotais/ScaRetornoGarantiaTotais";
		/// <summary>
		/// The field initializer creates this service, so each controller instance, which ASP.NET
		/// Core makes per request, works with its own service rather than an injected shared one.
		/// </summary>
		private readonly ScaRetornoGarantiaTotaisService modulo = new();
		
		/// <summary>
		/// The ProducesResponseType attributes feed API documentation only; runtime codes come from
		/// Ok or the catch block.
		/// </summary>
		[AcceptVerbs("GET")]
		[Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<ScaRetornoGarantiaTotaisModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<ScaRetornoGarantiaTotaisModel>> ListaRegistrosScaRetornoGarantiaTotais()
		{
			try
			{
				
				// The service's list, even an empty one, is returned with 200.
				return Ok(modulo.ObterListaScaRetornoGarantiaTotais());
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// The status comes from the manager's result, with null falling back to 500. A
				// result holding 412 answers 412 with its Value, and one with no code answers 500.
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		/// <summary>
		/// This is a POST so the identifier model can be sent in the body, where [ApiController]
		/// binds complex parameters.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(ScaRetornoGarantiaTotaisModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ScaRetornoGarantiaTotaisModel> ObtemRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisBaseModel Identificador)
		{
			try
			{
				
				return Ok(modulo.ObterRegistroScaRetornoGarantiaTotais(Identificador));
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
		public ActionResult<string> CriaRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisModel Registro)
		{
			try
			{
				return Ok(modulo.CriaRegistroScaRetornoGarantiaTotais(Registro));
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
		public ActionResult<string> AlteraRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisEstruturaUpdateModel Registro)
		{
			try
			{
				// The update model is unpacked into new data and identifier, passed in that order
				// to the service.
				return Ok(modulo.AlteraRegistroScaRetornoGarantiaTotais(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}

		/// <summary>
		/// The id is taken from the URL path. A value that cannot be bound as a long makes
		/// [ApiController] return 400 without calling the service.
		/// </summary>
		[AcceptVerbs("DELETE")]
		[Route("ExcluiRegistro/{IdRetornoGarantiaTotais}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroScaRetornoGarantiaTotais(long IdRetornoGarantiaTotais)
		{
			try
			{
				return Ok(modulo.ExcluiRegistroScaRetornoGarantiaTotais(IdRetornoGarantiaTotais));
			}
			catch (Exception ex)
			{
				var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode == null ? 500 : (int)retorno.StatusCode, retorno.Value);
			}
		}
		
	}
}
