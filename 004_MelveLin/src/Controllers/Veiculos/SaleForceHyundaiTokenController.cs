/*
 * Exposes one POST endpoint at Veiculos/TokenSalesForce that obtains a Salesforce token through
 * SaleForceHyundaiTokenModulo from four header values. Failures are mapped through
 * ExceptionManager.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using APISalesForceTokenModulo;
using Newtonsoft.Json;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Veiculos
{
    
    [ApiController]
    [Route("Veiculos/TokenSalesForce")]
    public class SaleForceHyundaiTokenController : ControllerBase
    {
        [AcceptVerbs("POST")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500)]
        public ActionResult token([FromHeader] string client_id, [FromHeader] string client_secret,[FromHeader]string Empresa, [FromHeader] string Revenda)
        {
 
            try
            {
                SaleForceHyundaiTokenModulo _SFToken = new SaleForceHyundaiTokenModulo();
                // The module's result is serialized with Json.NET first, so Ok receives an
                // already-built JSON string instead of the object itself.
                return Ok(JsonConvert.SerializeObject(_SFToken.GetTokenAPI(client_id, client_secret, Empresa,  Revenda)));
            }
            catch (Exception ex)
            {
                var erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A missing status code in the mapped error becomes 500.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
            

        }

    }
}
