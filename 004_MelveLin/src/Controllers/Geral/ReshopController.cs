/*
 * Forwards customer lookup and customer registration requests to a new GerReshopModulo and returns
 * its awaited result as 200 OK. Both actions are async, build the module per call and keep no
 * state in the controller. Failures are mapped by ExceptionManager.RetornaMensagemDeErro to its
 * status code, or to 500 when it sets none.
 */
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace MelveLin.Controllers.Geral
{
    [Route("Reshop")]
    [ApiController]
    public class ReshopController : ControllerBase
    {

        [HttpPost("ConsultaCliente")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(DTO.Results.Geral.ReshopConsultaClienteResult))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult> ConsultaCliente(ReshopConsultaClienteRequest Request)
        {
            try
            {
                // Only the Empresa, Revenda and Payload properties reach the module, unpacked as
                // separate arguments, so other fields of the request are ignored here.
                var consulta = await new GerReshopModulo().ConsultaCliente(Request.Empresa, Request.Revenda, Request.Payload);
                return Ok(consulta);
            }
            catch (Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }

        [HttpPost("CadastraCliente")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(DTO.Results.Geral.ReshopCadastraClienteResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult> CadastraCliente(ReshopCadastraClienteRequest Payload)
        {
            try
            {
                // Here the whole request object is passed on, unlike ConsultaCliente, and an
                // exception thrown while awaiting is still caught below.
                var resultado = await new GerReshopModulo().CadastraCliente(Payload);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
    }
}
