/*
 * Declares a routed API controller with no actions, so requests under its route prefix match no
 * endpoint.
 */
#nullable disable
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA.GarantiaClara;

[ApiController]
[Route("Fabrica/RENNOTIA/RennotiaConsultaGarantiaClara")]
public class RennotiaConsultaGarantiaClaraController : MelveLinControllerBase<RennotiaConsultaGarantiaClaraController>
{
}
