/*
 * Offers a single GET endpoint that returns the DN number for the empresa and revenda given as
 * route segments. It builds a new RenParametroModulo for each call.
 */
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Renault;

/// <summary>
/// Controller para Integração RDCS partindo do DMS.
/// </summary>
[ApiController]
[Route("Fabrica/Renault/RDCS")]
public partial class RenIntegracaoRdcsController : MelveLinControllerBase<RenIntegracaoRdcsController>
{
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    [HttpGetBeltaro]
    [Route("ObterNumeroDN/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ObterNumeroDN(int empresa, int revenda)
    {
        // The third argument, false, is passed through as written. The string that comes back
        // converts implicitly to ActionResult<string>, so it goes out as a 200 response.
        return new RenParametroModulo().BuscaNumeroDN(empresa, revenda, false);
    }
}
