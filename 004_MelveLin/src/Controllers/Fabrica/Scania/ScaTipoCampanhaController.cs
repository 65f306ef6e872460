/*
 * Exposes one POST endpoint that hands the posted filter to a ScaTipoCampanhaService held by the
 * controller and returns the SelRegistro it builds with status 200. ExceptionManager maps any
 * exception to a status code and body, and 500 is used when it supplies no code.
 */
#region Bibliotecas
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
#endregion

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaTipoCampanha")]
    [ApiController]
    public class ScaTipoCampanhaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaTipoCampanha";

        readonly ScaTipoCampanhaService modulo = new ScaTipoCampanhaService();

        /// <summary>
        /// SelRegistro para tela ScaTipoCampanha 
        /// </summary>
        /// <returns>Registros para construção da tela ScaTipoCampanha </returns>
        [Route("SelRegistroScaTipoCampanha")]
        [HttpPost]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<SelRegistro> SelRegistroScaTipoCampanha(ScaTipoCampanhaService filtro)
        {
            try
            {
                // filtro is a complex parameter, so [ApiController] binds it from the JSON request
                // body, and it is passed to the service unchanged.
                return Ok(this.modulo.SelRegistroScaTipoCampanha(filtro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
