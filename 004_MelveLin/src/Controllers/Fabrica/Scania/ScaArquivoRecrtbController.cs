/*
 * Takes a RECRTB request body over HTTP POST, passes it to the Scania RECRTB service and returns
 * the string it produces; any exception becomes an HTTP error response built by the shared
 * exception manager.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The full address combines this prefix with the action route:
    /// Fabrica/Scania/ScaGeraArquivoRecrtb/GeraArquivoRecrtb.
    /// </summary>
    [Route("Fabrica/Scania/ScaGeraArquivoRecrtb")]
    [ApiController]
    public class ScaArquivoRecrtbController : ControllerBase
    {
        #region Construtor

        private const string rota = "Fabrica/Scania/ScaGeraArquivoRecrtb";
        /// <summary>
        /// ASP.NET Core builds a controller for each request, so each request also gets a new
        /// service instance.
        /// </summary>
        private readonly ScaArquivoRecrtbService modulo = new ScaArquivoRecrtbService();

        #endregion

        #region V1

        /// <summary>
        /// Função que captura os dados para geração do arquivo RECRTB
        /// </summary>
        /// <param name="filtro">Objeto contendo os parâmetros necessários para a geração do arquivo RECRTB</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpPost, Route("GeraArquivoRecrtb")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<String> GeraArquivoRecrtb([FromBody] ScaArquivoRecrtbRequest filtro)
        {
            try
            {
                return Ok(modulo.GeraArquivo(filtro));
            }
            catch (Exception ex)
            {
                // Turns the caught exception into a status code and a response body.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // An error without a status code is answered with 500.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
        #endregion

    }
}
