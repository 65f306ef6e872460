/*
 * Reads a vehicle's mileage data by chassis and updates its plate or its mileage, each action
 * delegating to one module instance held by the controller. Every action has the same shape: it
 * calls the module once and wraps the result, or a fixed confirmation text, in a 200 response. On
 * any exception it passes the exception to the error mapper and replies with the status and body
 * that the mapper produces.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.GestaoPosVendas
{
    [Route("GestaoPosVendas/Agendamento/AtualizarKM")]
    [ApiController]
    public class OficinaAgendamentoAtualizarKMController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets its own
        /// instance of this module.
        /// </summary>
        private readonly OfiFichaSeguimentoModulo moduloOfiFichaSeguimento = new();

        [HttpGet]
        [Route("BuscarInfoKM/{chassi}")]
        [ProducesResponseType(200, Type = typeof(AbreKMOficinaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AbreKMOficinaResult> BuscarInfoKM(string chassi)
        {
            try
            {
                // The chassis comes straight from the route segment. The second argument is always
                // passed as null.
                return Ok(moduloOfiFichaSeguimento.AbreKMOficina(chassi, null));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapper's ObjectResult may have no status code, and GetValueOrDefault then
                // gives 500. For example, a result with StatusCode null and a message body becomes
                // a 500 reply carrying that body.
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPut]
        [Route("AtualizarPlaca")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarPlaca(AtualizarPlacaRequest model)
        {
            try
            {
                moduloOfiFichaSeguimento.AtualizarPlaca(model);
                return Ok("Placa alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPut]
        [Route("AtualizarKM")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaKM(AtualizarKMRequest model)
        {
            try
            {
                // The flag is always true. The cycle controller's AtualizaKM makes this same call
                // with the same flag, so the two routes differ only in path and confirmation text.
                moduloOfiFichaSeguimento.AtualizaKM(model, true);
                return Ok("KM alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }
    }
}
