/*
 * Exposes one DELETE endpoint. It passes the id taken from the route to the module's
 * ExcluirEventoBase and returns the module's response with status 200. Exceptions are mapped to a
 * status and body through the shared exception manager.
 */
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Controllers.Faturamento.EFDReinf
{
	/// <summary>
	/// The [controller] token becomes the class name without its Controller suffix, so the full
	/// path is api/FatEFDReinfExcluirEventoBase/ExcluirEventoBase/{id}.
	/// </summary>
	[Route("api/[controller]")]
	[ApiController]
	public class FatEFDReinfExcluirEventoBaseController : ControllerBase
	{
		[HttpDelete]
		[Route("ExcluirEventoBase/{id}")]
		[ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
		[ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FatEFDReinfRespostaResponse> ExcluirEventoBase([Required] string id)
		{
			try
			{
				return Ok(_modulo.ExcluirEventoBase(id));
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		private readonly FatEFDReinfExcluirEventoBaseModulo _modulo = new();
	}
}
