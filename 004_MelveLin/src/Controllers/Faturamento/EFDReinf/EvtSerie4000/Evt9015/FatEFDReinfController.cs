/*
 * Exposes one POST endpoint for the consolidated withholding query. The request is read from the
 * JSON body and handed to the module, and the module's list comes back with status 200. Any
 * exception becomes the status and body built by the shared exception manager.
 */
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9015;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9015;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt9015;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie4000.Evt9015
{
	[Route("api/FatEFDReinfConsolidRetencaoFonte")]
	[ApiController]
	public class FatEFDReinfController : ControllerBase
	{
		[HttpPost]
		[Route("ConsultarEFDReinfConsolidRetencaoFonte")]
		[ProducesResponseType(200, Type = typeof(List<FatEFDConsolidRetencaoFonteResponse>))]
		[ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<FatEFDConsolidRetencaoFonteResponse>> ConsultarEFDReinfConsolidRetencaoFonte([FromBody] FatConsultaConsolidRetencaoFonteRequest request)
		{
			try
			{
				// Ok always answers 200, so an empty list is still a success and only an exception
				// leads to the catch branch.
				return Ok(_modulo.ConsultarEFDReinfConsolidRetencaoFonte(request));
			}
			catch (Exception ex)
			{
				ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// If the manager's ObjectResult carries no status code, 500 is used so the client
				// still sees a failure.
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		private readonly FatEFDReinfConsolidRetencaoFonteModulo _modulo = new();
	}
}
