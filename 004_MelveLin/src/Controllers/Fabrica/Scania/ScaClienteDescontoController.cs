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
	/// Create, update and delete all return the service's string describing the database
	/// executions, not the stored record.
	/// </summary>
	[Route("Fabrica/Scania/ScaClienteDesconto")]
	[ApiController]
	public class ScaClienteDescontoController : ControllerBase
	{
		#region Route

		private const string rota = "Fabrica/Scania/ScaClienteDesconto";
		#endregion

		/// <summary>
		/// This is a new service instance for each request, because a controller instance lives for
		/// only one request.
		/// </summary>
		readonly ScaClienteDescontoService modulo = new ScaClienteDescontoService();

		#region Listar Tabela

		/// <summary>
		/// Método para obter informações da tabela 'ScaClienteDesconto' da Fabrica 'Scania'
		/// </summary>
		/// <returns>Informações da tabela 'ScaClienteDesconto' da Fabrica 'Scania'</returns>
		[HttpGet, Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<ScaClienteDescontoModel>))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<ScaClienteDescontoModel>> ListaRegistrosScaClienteDesconto()
		{
			// This overload takes no company or dealer filter and returns every record in the
			// table.
			try
			{
				return Ok(modulo.ObterListaScaClienteDesconto());
			}
			catch (System.Exception ex)
			{
				var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
			}
		}

		/// <summary>
		/// Método para obter a lista de ScaClienteDesconto da Fabrica 'Scania'
		/// </summary>
		/// <param name="Empresa">Código da Empresa</param>
		/// <param name="Revenda">Código da Revenda</param>
        /// <returns>Lista de ScaClienteDesconto da Fabrica 'Scania'</returns>
		[HttpGet, Route("Lista/{Empresa}/{Revenda}")]
		[ProducesResponseType(200, Type = typeof(List<ScaClienteDescontoModel>))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<ScaClienteDescontoModel>> ListaRegistrosScaClienteDesconto(
        int Empresa,
        int Revenda)
		{
			// This overload shares its C# name with the one above. Only the route template, Lista
			// versus Lista/{Empresa}/{Revenda}, decides which one a request reaches.
			try
			{
				return Ok(modulo.ObterListaScaClienteDesconto(Empresa, Revenda));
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
		/// Método para obter um registro da tabela 'ScaClienteDesconto' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Identificador">Estrutura com campos que são chave e identificam o registro</param>
		/// <returns>Item da tabela 'ScaClienteDesconto' da Fabrica 'Scania'</returns>
		[HttpPost, Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(ScaClienteDescontoModel))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ScaClienteDescontoModel> ObtemRegistroScaClienteDesconto(ScaClienteDescontoBaseModel Identificador)
		{
			// The parameter has no [FromBody], but [ApiController] infers the body for a complex
			// type, so the key fields are sent as JSON in a POST and not in the query string.
			try
			{
				return Ok(modulo.ObterRegistroScaClienteDesconto(Identificador));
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
		/// Método para criar um registro da tabela 'ScaClienteDesconto' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Registro">Estrutura de um registro de 'ScaClienteDesconto' da Fabrica 'Scania'</param>
		/// <returns>Execuções realizadas em banco da criação do novo registro do(a) 'ScaClienteDesconto' da Fabrica 'Scania'</returns>
		[HttpPost, Route("CriaRegistro")]
		[ProducesResponseType(200, Type = typeof(System.String))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> CriaRegistroScaClienteDesconto([FromBody] ScaClienteDescontoModel Registro)
		{
			try
			{
				// The whole model is sent, so its key fields must be filled. A duplicate key is
				// reported through the exception mapping below.
				return Ok(modulo.CriaRegistroScaClienteDesconto(Registro));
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
		/// Método para atualizar registro da tabela 'ScaClienteDesconto' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Registro">Estrutura de um registro de 'ScaClienteDesconto' da Fabrica 'Scania'(deve conter os campos chaves e campos a serem atualizados)</param>
		/// <returns>Execuções realizadas em banco na atualização do registro do(a) 'ScaClienteDesconto' da Fabrica 'Scania'</returns>
		[HttpPut, Route("AlteraRegistro")]
		[ProducesResponseType(200, Type = typeof(System.String))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> AlteraRegistroScaClienteDesconto(ScaClienteDescontoEstruturaUpdateModel Registro)
		{
			// If the body deserializes to null, dereferencing Registro throws inside this try
			// block, and the caller gets the mapped error response instead of a crash.
			try
			{
				// New data comes first and the key identifying the row comes second. Swapping them
				// would write the key values over the row's data.
				return Ok(modulo.AlteraRegistroScaClienteDesconto(Registro.NovosDadosRegistro,Registro.IdentificadorRegistro));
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
		/// Método para excluir registro da tabela 'ScaClienteDesconto' da Fabrica 'Scania'
		/// </summary>
        /// <param name="Empresa">Preencher campo 'Empresa' com Empresa attribute.</param>
        /// <param name="Revenda">Preencher campo 'Revenda' com Revenda attribute.</param>
        /// <param name="TipoMargem">Preencher campo 'TipoMargem' com TipoMargem attribute.</param>
        /// <param name="CodMargem">Preencher campo 'CodMargem' com CodMargem attribute.</param>
		/// <returns>Execuções realizadas em banco na exclusão do registro do(a) 'ScaClienteDesconto' da Fabrica 'Scania'</returns>
		[HttpDelete, Route("ExcluiRegistro/{Empresa}/{Revenda}/{TipoMargem}/{CodMargem}")]
		[ProducesResponseType(200, Type = typeof(System.String))]
		[ProducesResponseType(412, Type = typeof(System.String))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroScaClienteDesconto(
        int Empresa,
        int Revenda,
        int TipoMargem,
        int CodMargem)
		{
			try
			{
				// All four key parts come from the URL and must be integers. A non-numeric segment
				// is rejected with a 400 before this action runs.
				return Ok(modulo.ExcluiRegistroScaClienteDesconto(Empresa,Revenda,TipoMargem,CodMargem));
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
