/*
 * Exposes one GET endpoint, Fabrica/PRIRALOR/Authentication/GeraToken, that asks
 * AuthenticationModulo for an access token and returns it with status 200. No exception is caught
 * here, so failures bypass ExceptionManager and are left to the framework's pipeline.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace MelveLin.Controllers.Fabrica.PRIRALOR
{
    [Route("Fabrica/PRIRALOR/[controller]")]
    [ApiController]
    public class AuthenticationController : ControllerBase
    {
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(AccessTokenModelApi))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("GeraToken")]
        public async Task<ActionResult<ResponseModel<AccessTokenModelApi>>> GetAuthenticationTokenAccess()
        {
            var modulo = new AuthenticationModulo();
            var result = await modulo.GetAuthenticationTokenAccess();
            return Ok(result);

        }
    }
}
