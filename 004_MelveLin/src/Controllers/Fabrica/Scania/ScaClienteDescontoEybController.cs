#region Usings

using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Controllers.Fabrica.Scania;
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.ExceptionManager;
using System.Collections.Generic;

#endregion

namespace MelveLin.Controllers.Fabrica.Scania
{
	/// <summary>
	/// This mirrors ScaClienteDescontoController, but the records carry an extra stock item key,
	/// and this controller has no unfiltered listing.
	/// </summary>
	[Route("Fabrica/Scania/ScaClienteDescontoEyb")]
	[ApiController]
	public class ScaClienteDescontoEybController : ControllerBase
	{
		#region Route

		private const string rota = "Fabrica/Scania/ScaClienteDescontoEyb";
		#endregion

		/// <summary>
		/// This is a new service instance for each request, matching the controller's request
		/// lifetime.
		/// </summary>
		readonly ScaClienteDescontoEybService modulo = new ScaClienteDescontoEybService();


		#region Listar Tabela

		/// <summary>
		/// Método para obter a lista de ScaClienteDescontoEyb da Fabrica 'Scania'
		/// </summary>
		/// <param name="Empresa">Código da Empresa</param>
		/// <param name="Revenda">Código da Revenda</param>
        /// <returns>Lista de ScaClienteDescontoEyb da Fabrica 'Scania'</returns>
		[HttpGet, Route("Lista/{Empresa}/{Revenda}")]
		[ProducesResponseType(200, Type = typeof(List<ScaClienteDescontoEybModel>))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<ScaClienteDescontoEybModel>> ListaRegistrosScaClienteDescontoEyb(
        int Empresa,
        int Revenda)
		{
			try
			{
				// The company and dealer codes are the only filter, and an empty result is still
				// returned with status 200.
				return Ok(modulo.ObterListaScaClienteDescontoEyb(Empresa, Revenda));
			}
			catch (System.Exception ex)
			{
				var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
			}
		}

		#endregion

		#region Obtem registro (select)

		/// <summary>
		/// Método para obter um registro da tabela 'ScaClienteDescontoEyb' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Identificador">Estrutura com campos que são chave e identificam o registro</param>
		/// <returns>Item da tabela 'ScaClienteDescontoEyb' da Fabrica 'Scania'</returns>
		[HttpPost, Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(ScaClienteDescontoEybModel))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ScaClienteDescontoEybModel> ObtemRegistroScaClienteDescontoEyb(ScaClienteDescontoEybBaseModel Identificador)
		{
			try
			{
				// As with the other ObtemRegistro action, [ApiController] binds the key model from
				// the JSON body of the POST.
				return Ok(modulo.ObterRegistroScaClienteDescontoEyb(Identificador));
			}
			catch (System.Exception ex)
			{
				var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
			}
		}


		#endregion

		#region Cria registro (insert)

		/// <summary>
		/// Método para criar um registro da tabela 'ScaClienteDescontoEyb' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Registro">Estrutura de um registro de 'ScaClienteDescontoEyb' da Fabrica 'Scania'</param>
		/// <returns>Execuções realizadas em banco da criação do novo registro do(a) 'ScaClienteDescontoEyb' da Fabrica 'Scania'</returns>
		[HttpPost, Route("CriaRegistro")]
		[ProducesResponseType(200, Type = typeof(System.String))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> CriaRegistroScaClienteDescontoEyb([FromBody] ScaClienteDescontoEybModel Registro)
		{
			try
			{
				// The record's full key, including the stock item code, must be filled for the
				// insert. Errors are mapped below like the other actions.
				return Ok(modulo.CriaRegistroScaClienteDescontoEyb(Registro));
			}
			catch (System.Exception ex)
			{
				var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
			}
		}

		#endregion

		#region Altera registro(s) (update)

		/// <summary>
		/// Método para atualizar registro da tabela 'ScaClienteDescontoEyb' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Registro">Estrutura de um registro de 'ScaClienteDescontoEyb' da Fabrica 'Scania'(deve conter os campos chaves e campos a serem atualizados)</param>
		/// <returns>Execuções realizadas em banco na atualização do registro do(a) 'ScaClienteDescontoEyb' da Fabrica 'Scania'</returns>
		[HttpPut, Route("AlteraRegistro")]
		[ProducesResponseType(200, Type = typeof(System.String))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> AlteraRegistroScaClienteDescontoEyb(ScaClienteDescontoEybEstruturaUpdateModel Registro)
		{
			try
			{
				// The order of the arguments matters: new field values first, then the identifier
				// of the record being changed.
				return Ok(modulo.AlteraRegistroScaClienteDescontoEyb(Registro.NovosDadosRegistro,Registro.IdentificadorRegistro));
			}
			catch (System.Exception ex)
			{
				var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
			}
		}

		#endregion

		#region Exclui registro(s)

		/// <summary>
		/// Método para excluir registro da tabela 'ScaClienteDescontoEyb' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Empresa">Preencher campo 'Empresa' com Empresa attribute.</param>
        /// <param name="Revenda">Preencher campo 'Revenda' com Revenda attribute.</param>
        /// <param name="ItemEstoquePub">Preencher campo 'ItemEstoquePub' com ItemEstoquePub attribute.</param>
        /// <param name="TipoMargemContr">Preencher campo 'TipoMargemContr' com TipoMargemContr attribute.</param>
        /// <param name="CodMargemContr">Preencher campo 'CodMargemContr' com CodMargemContr attribute.</param>
		/// <returns>Execuções realizadas em banco na exclusão do registro do(a) 'ScaClienteDescontoEyb' da Fabrica 'Scania'</returns>
		[HttpDelete, Route("ExcluiRegistro/{Empresa}/{Revenda}/{ItemEstoquePub}/{TipoMargemContr}/{CodMargemContr}")]
		[ProducesResponseType(200, Type = typeof(System.String))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroScaClienteDescontoEyb(
        int Empresa,
        int Revenda,
        string ItemEstoquePub,
        int TipoMargemContr,
        int CodMargemContr)
		{
			// ItemEstoquePub is a string route segment, so it cannot contain a slash. It is passed
			// as it arrives, in the second position of the key between the dealer and the margin
			// type.
			try
			{
				// The argument order follows the route: company, dealer, stock item, margin type,
				// margin code.
				return Ok(modulo.ExcluiRegistroScaClienteDescontoEyb(Empresa,Revenda,ItemEstoquePub,TipoMargemContr,CodMargemContr));
			}
			catch (System.Exception ex)
			{
				var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
			}
		}


		#endregion


	}
}
