/*
 * Serves HTTP endpoints under Ecommerce/PecIntegracoesSftp for listing, reading, creating,
 * updating and deleting records. Each endpoint makes a single call into a PecIntegracoesSftpModulo
 * and returns the result as 200. Reads and deletes identify the record through a
 * PecIntegracoesSftpBaseModel sent in the JSON body. Updates send a wrapper holding both the new
 * data and that identifier. Every action catches any exception and replies with the status code
 * and body of the ObjectResult built by ExceptionManager.RetornaMensagemDeErro, using 500 when no
 * code is set.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Data.Modulos.Ecommerce;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.Utils;
using MelveLin.Ecommerce.Modulos;

namespace MelveLin.Controllers.Ecommerce
{
	[Route("Ecommerce/PecIntegracoesSftp")]
	[ApiController]
	public class PecIntegracoesSftpController : ControllerBase
	{
		/// <summary>
		/// One module instance, created with the controller instance, backs every action below.
		/// </summary>
		private readonly PecIntegracoesSftpModulo modulo = new PecIntegracoesSftpModulo();

		private const string rota = "Ecommerce/PecIntegracoesSftp";

		#region Listar Registros
		[HttpGet]
		[Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<PecIntegracoesSftpModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<PecIntegracoesSftpModel>> ListaRegistrosPecIntegracoesSftp()
		{
			try
			{
				return this.Ok(this.modulo.ObterListaPecIntegracoesSftp());
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion

		#region Obter Registro
		/// <summary>
		/// This is a POST rather than a GET because the lookup key is an object in the request
		/// body, not a route value.
		/// </summary>
		[HttpPost]
		[Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(PecIntegracoesSftpModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<PecIntegracoesSftpModel> ObtemRegistroPecIntegracoesSftp([FromBody] PecIntegracoesSftpBaseModel Identificador)
		{
			try
			{
				return this.Ok(this.modulo.ObterRegistroPecIntegracoesSftp(Identificador));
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
		public ActionResult<string> CriaRegistroPecIntegracoesSftp([FromBody] PecIntegracoesSftpModel Registro)
		{
			try
			{
				return this.Ok(this.modulo.CriaRegistroPecIntegracoesSftp(Registro));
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
		public ActionResult<string> AlteraRegistroPecIntegracoesSftp([FromBody] PecIntegracoesSftpEstruturaUpdateModel Registro)
		{
			try
			{
				// The wrapper is split here, so the module gets the replacement values and the key
				// of the row they replace as two separate arguments, new data first.
				return this.Ok(this.modulo.AlteraRegistroPecIntegracoesSftp(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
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
		/// Unlike the delete in the Ml controller, this one has no route parameter. The key comes
		/// in the request body as the same base model used by ObtemRegistro, so clients must send a
		/// JSON body with the DELETE.
		/// </summary>
		[HttpDelete]
		[Route("ExcluiRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroPecIntegracoesSftp([FromBody] PecIntegracoesSftpBaseModel Registro)
		{
			try
			{
				return this.Ok(this.modulo.ExcluiRegistroPecIntegracoesSftp(Registro));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				// A missing StatusCode on the mapped result falls back to 500, so an unclassified
				// failure still reaches the client as a server error with the mapped body.
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion
		
	}
}
