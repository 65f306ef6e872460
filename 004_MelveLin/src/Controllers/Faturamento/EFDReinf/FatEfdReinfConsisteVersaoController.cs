/*
 * Exposes one GET endpoint that runs the static version check ConsisteVersao and returns its
 * response with status 200. Any exception is mapped to a status and body through the shared
 * exception manager.
 */
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf
{
	[Route("api/[controller]")]
	[ApiController]
	public class FatEfdReinfConsisteVersaoController : ControllerBase
	{
		[HttpGet]
		[Route("ConsistirVersao")]
		[ProducesResponseType(200, Type = typeof(FatEfdReinfConsisteVersaoResponse))]
		[ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FatEfdReinfConsisteVersaoResponse> GravarRetornoAssincronoEFDReinf()
		{
			try
			{
				// The module method is static, so this controller needs no module field, unlike
				// the others in this folder.
				return Ok(FatEfdReinfConsisteVersaoModulo.ConsisteVersao());
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}
	}
}
