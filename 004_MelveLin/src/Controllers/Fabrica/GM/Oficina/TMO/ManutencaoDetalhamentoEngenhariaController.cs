/*
 * Maps list, create, update and delete requests for engineering detail records onto an
 * OfiDetalhamentoEngenhariaModulo from the Oficina layer, and wraps each result in Ok. There is no
 * single-record read action. Updates carry both the new data and the record identifier in one
 * body, and deletes take empresa and the detail code from the route.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.TMO
{
	#region versão 1.0

	[Route("FabricaGm/Oficina/TMO/ManutencaoDetalhamentoEngenharia")]
	[ApiController]
	public class ManutencaoDetalhamentoEngenhariaController : MelveLinControllerBase<ManutencaoDetalhamentoEngenhariaController>
	{
		const string rota = "FabricaGm/Oficina/TMO/ManutencaoDetalhamentoEngenharia";
		/// <summary>
		/// Each controller instance creates its own module, which all four actions share for that
		/// request.
		/// </summary>
		private readonly OfiDetalhamentoEngenhariaModulo modulo = new OfiDetalhamentoEngenhariaModulo();

		#region Manutenções

		#region Lista

		[HttpGetBeltaro("Lista/{empresa}")]
		public ActionResult<List<OfiDetalhamentoEngenhariaModel>> ListaRegistrosOfiDetalhamentoEngenharia([FromRoute] int empresa)
		{
			// This controller has no try/catch, so error handling depends on the HttpGetBeltaro
			// attribute and the base controller.
			return Ok(modulo.ListaDetalhamentoEngenharia(empresa));
		}

		#endregion

		#region Cria Registro
		/// <summary>
		/// The 412 argument is passed to the Beltaro attribute on each write action here but is
		/// absent from the list action.
		/// </summary>
		[HttpPostBeltaro("CriaRegistro", 412)]
		public ActionResult<string> CriaRegistroOfiDetalhamentoEngenharia([FromBody] OfiDetalhamentoEngenhariaModel registro)
		{
			// Each write call passes null as a final extra argument that the list call does not
			// take.
			return Ok(modulo.CriaRegistroOfiDetalhamentoEngenharia(registro, null));
		}

		#endregion

		#region Altera Registro
		[HttpPutBeltaro("AlteraRegistro", 412)]
		public ActionResult<string> AlteraRegistroOfiDetalhamentoEngenharia([FromBody] OfiDetalhamentoEngenhariaEstruturaUpdateModel registro)
		{
			// The new values and the key of the record to change come from the same body and are
			// passed in that order, followed by null.
			return Ok(modulo.AlteraRegistroOfiDetalhamentoEngenharia(registro.NovosDadosRegistro, registro.IdentificadorRegistro, null));
		}

		#endregion

		#region Exclui Registro
		[HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{detalhamentoEngenharia}", 412)]
		public ActionResult<string> ExcluiRegistroOfiDetalhamentoEngenharia([FromRoute] int empresa, [FromRoute] string detalhamentoEngenharia)
		{
			// The detail code is a string route segment, so it is passed through as text alongside
			// the integer empresa.
			return Ok(modulo.ExcluiRegistroOfiDetalhamentoEngenharia(empresa, detalhamentoEngenharia, null));
		}

		#endregion

		#endregion
	}

	#endregion

}
