/*
 * Receives a JSON filter on one POST endpoint, passes it to the campaign query service and returns
 * the resulting list with 200; any exception is converted by the shared exception manager into a
 * status code and body.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
	[Route("Fabrica/Scania/IntegracaoClaw")]
	[ApiController]
	public class ScaClawCampanhasController : ControllerBase
	{
		#region Route

		private const string rota = "Fabrica/Scania/IntegracaoClaw";
		#endregion
		/// <summary>
		/// ASP.NET Core builds a new controller per request by default, so each request gets its
		/// own service instance.
		/// </summary>
		private readonly ScaClawCampanhasService modulo = new ScaClawCampanhasService();
		#region Métodos

		/// <summary>
		/// Método para consultar na API da Scania informações de campanha para veículos
		/// </summary>
		/// <param name="filtro">Filtros a serem aplicados na consulta</param>
		/// <returns></returns>
		[HttpPost, Route("ConsultaClawCampanhas")]
		[ProducesResponseType(200, Type = typeof(List<ScaClawCampanhasResult>))]
		[ProducesResponseType(412, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
		public ActionResult<List<ScaClawCampanhasResult>> ConsultaClawCampanhas([FromBody] ScaClawCampanhasRequest filtro)
		{
			try
			{
				return Ok(modulo.ConsultaClawCampanhas(filtro));
			}
			catch (System.Exception ex)
			{
				var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// A null StatusCode from the exception manager falls back to 500; a set one, such
				// as 412, is passed through.
				return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
			}
		}

		#endregion
	}
}
