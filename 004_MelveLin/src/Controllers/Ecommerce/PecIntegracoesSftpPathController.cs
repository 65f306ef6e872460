/*
 * Publishes HTTP endpoints under Ecommerce/PecIntegracoesSftpPath that pass each request to a
 * PecIntegracoesSftpPathModulo and return its result with status 200. The plain listing is scoped
 * by an IdIntsfpt taken from the URL. A second listing, ListaFila, selects records through a
 * PecIntegracoesSftpPathBaseFilaModel sent in the body. Single-record reads use a base model in
 * the body, updates use a wrapper holding new data plus an identifier, and deletes use an id in
 * the route. Every action maps any exception through ExceptionManager.RetornaMensagemDeErro and
 * replies with that result's status code, or with 500 when it has none.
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
	[Route("Ecommerce/PecIntegracoesSftpPath")]
	[ApiController]
	public class PecIntegracoesSftpPathController : ControllerBase
	{
		/// <summary>
		/// Every action, including both listings, works through this single module instance created
		/// with the controller.
		/// </summary>
		private readonly PecIntegracoesSftpPathModulo modulo = new PecIntegracoesSftpPathModulo();

		private const string rota = "Ecommerce/PecIntegracoesSftpPath";

		#region Listar Registros
		/// <summary>
		/// This listing is not global. GET Ecommerce/PecIntegracoesSftpPath/Lista/3 binds IdIntsfpt
		/// = 3 and returns only what the module yields for that value.
		/// </summary>
		[HttpGet]
		[Route("Lista/{IdIntsfpt}")]
		[ProducesResponseType(200, Type = typeof(List<PecIntegracoesSftpPathModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<PecIntegracoesSftpPathModel>> ListaRegistrosPecIntegracoesSftpPath(Int32 IdIntsfpt)
		{
			try
			{
				return this.Ok(this.modulo.ObterListaPecIntegracoesSftpPath(IdIntsfpt));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion

		#region Obter Registro
		[HttpPost]
		[Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(PecIntegracoesSftpPathModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<PecIntegracoesSftpPathModel> ObtemRegistroPecIntegracoesSftpPath([FromBody] PecIntegracoesSftpPathBaseModel Identificador)
		{
			try
			{
				return this.Ok(this.modulo.ObterRegistroPecIntegracoesSftpPath(Identificador));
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
		public ActionResult<string> CriaRegistroPecIntegracoesSftpPath([FromBody] PecIntegracoesSftpPathModel Registro)
		{
			try
			{
				return this.Ok(this.modulo.CriaRegistroPecIntegracoesSftpPath(Registro));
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
		public ActionResult<string> AlteraRegistroPecIntegracoesSftpPath([FromBody] PecIntegracoesSftpPathEstruturaUpdateModel Registro)
		{
			try
			{
				// The update wrapper is split into the replacement values and the key they apply
				// to, and these are passed to the module in that order.
				return this.Ok(this.modulo.AlteraRegistroPecIntegracoesSftpPath(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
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
		/// Deletion is by the id in the route: ExcluiRegistro/12 gives IdIntsfptPath = 12. This is
		/// a different route value from the IdIntsfpt used by the listing.
		/// </summary>
		[HttpDelete]
		[Route("ExcluiRegistro/{IdIntsfptPath}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroPecIntegracoesSftpPath(Int32 IdIntsfptPath)
		{
			try
			{
				return this.Ok(this.modulo.ExcluiRegistroPecIntegracoesSftpPath(IdIntsfptPath));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion

		#region Listar Registros
		/// <summary>
		/// This second listing reuses the region name of the first, but it is a POST at ListaFila,
		/// so it does not clash with GET Lista/{IdIntsfpt}.
		/// </summary>
		[HttpPost]
		[Route("ListaFila")]
		[ProducesResponseType(200, Type = typeof(List<PecIntegracoesSftpPathModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<PecIntegracoesSftpPathModel>> ListaRegistrosPecIntegracoesSftpPathFila(PecIntegracoesSftpPathBaseFilaModel fila)
		{
			try
			{
				// The parameter has no [FromBody] attribute. Under [ApiController], a complex type
				// like PecIntegracoesSftpPathBaseFilaModel is still bound from the JSON body
				// before it reaches the module.
				return this.Ok(this.modulo.ObterListaPecIntegracoesSftpPathFila(fila));
			}
			catch (Exception exception)
			{
				ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				// As in the other actions, a null StatusCode on the mapped result becomes 500, and
				// the mapped body is returned unchanged.
				return this.StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
			}
		}
		#endregion
	}
}
