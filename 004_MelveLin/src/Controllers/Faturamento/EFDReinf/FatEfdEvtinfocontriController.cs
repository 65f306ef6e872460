/*
 * Offers record endpoints for the EfdEvtinfocontri data. They list all records, fetch one by root
 * CNPJ, fetch one by an identifier model, create, update and delete by id. Every action forwards
 * its input unchanged to the one module field and wraps the result in Ok, so success is always
 * 200. Exceptions go through the shared exception manager, which picks the status, falling back to
 * 500 when it gives none. Complex parameters have no binding attribute, but ApiController reads
 * them from the JSON body.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf
{
	/// <summary>
	/// Parâmetros
	/// </summary>
	[Route("api/EfdEvtinfocontri")]
	[ApiController]
	public class FatEfdEvtinfocontriController : ControllerBase
	{
		private const string rota = "api/EfdEvtinfocontri";
		/// <summary>
		/// Built with each controller instance, so no module state carries over from one request to
		/// the next.
		/// </summary>
		private readonly FatEfdEvtinfocontriModulo modulo = new FatEfdEvtinfocontriModulo();

		/// <summary>
		/// Retorna a lista de todos os registros
		/// </summary>
		[AcceptVerbs("GET")]
		[Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<FatEfdEvtinfocontriModel>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<FatEfdEvtinfocontriModel>> ListaRegistrosEfdEvtinfocontri()
		{
			try
			{
				// The module's list is returned as it comes, and an empty list still answers 200.
				return Ok(modulo.ObterListaEfdEvtinfocontri());
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		/// <summary>
		/// Obtém um registro.
		/// </summary>
		/// <param name="cnpjRaiz">Dados que serão utilizados como parâmetro para filtragem</param>
		[HttpGet("GET")]
		[Route("ConsultarDadosDoContribuinteCnpjRaiz/{cnpjRaiz}")]
		[ProducesResponseType(200, Type = typeof(FatEfdEvtinfocontriModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FatEfdEvtinfocontriModel> ConsultarDadosDoContribuinteCnpjRaiz(string cnpjRaiz)
		{
			try
			{
				// cnpjRaiz is the raw route segment, and no format check or normalising happens in
				// this controller.
				return Ok(modulo.ConsultarDadosDoContribuinteCnpjRaiz(cnpjRaiz));
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		/// <summary>
		/// Obtém um registro.
		/// </summary>
		/// <param name="Identificador">Dados que serão utilizados como parâmetro para filtragem</param>
		[AcceptVerbs("POST")]
		[Route("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(FatEfdEvtinfocontriModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FatEfdEvtinfocontriModel> ObtemRegistroEfdEvtinfocontri(FatEfdEvtinfocontriBaseModel Identificador)
		{
			try
			{
				// Identificador is a complex type, so ApiController binds it from the JSON body of
				// the POST, and a body that fails validation gets 400 before this runs.
				return Ok(modulo.ObterRegistroEfdEvtinfocontri(Identificador));
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}
		/// <summary>
		/// Cria um novo registro.
		/// </summary>
		/// <param name="Registro">Dados que serão registrados</param>
		[AcceptVerbs("POST")]
		[Route("CriaRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> CriaRegistroEfdEvtinfocontri(FatEfdEvtinfocontriModel Registro)
		{
			try
			{
				// The module's string result is sent back in the 200 body exactly as returned.
				return Ok(modulo.CriaRegistroEfdEvtinfocontri(Registro));
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}
		/// <summary>
		/// Atualiza um registro.
		/// </summary>
		/// <param name="Registro">Dados que serão alterados</param>
		[AcceptVerbs("PUT")]
		[Route("AlteraRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> AlteraRegistroEfdEvtinfocontri(FatEfdEvtinfocontriEstruturaUpdateModel Registro)
		{
			try
			{
				// The update wrapper is split in two: the module receives the new field values
				// first and the identifier of the record to change second.
				return Ok(modulo.AlteraRegistroEfdEvtinfocontri(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}
		/// <summary>
		/// Exclui um registro.
		/// </summary>
		/// <param name="Id">Código da chave de um parâmetro que deseja deletar</param>
		[AcceptVerbs("DELETE")]
		[Route("ExcluiRegistro/{Id}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroEfdEvtinfocontri(string Id)
		{
			try
			{
				// Id comes from the {Id} route segment, so DELETE
				// api/EfdEvtinfocontri/ExcluiRegistro/7 passes the string "7".
				return Ok(modulo.ExcluiRegistroEfdEvtinfocontri(Id));
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}
	}
}
