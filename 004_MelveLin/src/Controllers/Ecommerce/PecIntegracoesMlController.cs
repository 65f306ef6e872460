/*
 * Exposes HTTP endpoints under Ecommerce/PecIntegracoesMl that each forward one call to a
 * PecIntegracoesMlModulo and return its result as a 200 response. No action does its own
 * validation or data work. Each action hands its bound input straight to the module and returns
 * whatever it produces. All five actions share one error path: any exception is turned into an
 * ObjectResult by ExceptionManager.RetornaMensagemDeErro. The response then copies that result's
 * status code and body, falling back to 500 when it carries no status code.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Data.Modulos.Ecommerce;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.Utils;

namespace MelveLin.Controllers.Ecommerce
{
	[Route("Ecommerce/PecIntegracoesMl")]
	[ApiController]
	public class PecIntegracoesMlController : ControllerBase
	{
		/// <summary>
		/// The module is created with each controller instance rather than injected, and every
		/// action in this class goes through this one instance.
		/// </summary>
		private readonly PecIntegracoesMlModulo modulo = new PecIntegracoesMlModulo();

		private const string rota = "Ecommerce/PecIntegracoesMl";

		#region Listar Registros
		[HttpGet]
		[Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<PecIntegracoesMlModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<PecIntegracoesMlModel>> ListaRegistrosPecIntegracoesMl()
		{
			try
			{
				return this.Ok(this.modulo.ObterListaPecIntegracoesMl());
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				// GetValueOrDefault(500) covers an ObjectResult whose StatusCode is null, so a
				// mapped error without a code still reaches the client as 500 with the mapped
				// body.
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion

		#region Obter Registro
		/// <summary>
		/// Fetching one record uses POST so the identifying fields travel in a JSON body bound to
		/// PecIntegracoesMlBaseModel instead of in the URL.
		/// </summary>
		[HttpPost]
		[Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(PecIntegracoesMlModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<PecIntegracoesMlModel> ObtemRegistroPecIntegracoesMl([FromBody] PecIntegracoesMlBaseModel Identificador)
		{
			try
			{
				return this.Ok(this.modulo.ObterRegistroPecIntegracoesMl(Identificador));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion

		#region Criar Registro
		[HttpPost]
		[Route("CriaRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> CriaRegistroPecIntegracoesMl([FromBody] PecIntegracoesMlModel Registro)
		{
			try
			{
				return this.Ok(this.modulo.CriaRegistroPecIntegracoesMl(Registro));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion

		#region Alterar Registro
		[HttpPut]
		[Route("AlteraRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> AlteraRegistroPecIntegracoesMl([FromBody] PecIntegracoesMlEstruturaUpdateModel Registro)
		{
			try
			{
				// The update wrapper carries both the new values and the key of the row to change.
				// It is dereferenced inside the try, so any exception from reading it or from the
				// module goes through the same error mapping.
				return this.Ok(this.modulo.AlteraRegistroPecIntegracoesMl(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion

		#region Deletar Registro
		/// <summary>
		/// Delete takes the key from the route: DELETE Ecommerce/PecIntegracoesMl/ExcluiRegistro/7
		/// binds IdIntMl = 7, which is passed to the module unchanged.
		/// </summary>
		[HttpDelete]
		[Route("ExcluiRegistro/{IdIntMl}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroPecIntegracoesMl(Int32 IdIntMl)
		{
			try
			{
				return this.Ok(this.modulo.ExcluiRegistroPecIntegracoesMl(IdIntMl));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion
		
	}
}
