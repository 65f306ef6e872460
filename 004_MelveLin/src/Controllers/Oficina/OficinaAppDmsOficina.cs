/*
 * Returns the initialization data for the workshop DMS screen. A new InicializacaoDmsOfiModulo is
 * created for each call and receives empresa, revenda and usuario in its Inicializa method.
 * Exceptions are mapped through ExceptionManager.RetornaMensagemDeErro with a 500 fallback.
 */
using System;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina")]
    [ApiController]
    public class OficinaAppDmsOficina : ControllerBase
    {
        private const string rota = "Oficina";

        /// <summary>
        /// The three int parameters are not in the route, so they bind from the query string. A
        /// missing one is left at 0 instead of failing binding.
        /// </summary>
        [HttpGet("InicializaDmsOficina")]
        [ProducesResponseType(200, Type = typeof(InicializaDmsOficinaResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaDmsOficinaResponse> InicializaDmsOficina(int empresa, int revenda, int usuario)
        {
            try
            {
                var modulo = new InicializacaoDmsOfiModulo();
                return Ok(modulo.Inicializa(empresa, revenda, usuario)); ;
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

    }
}
