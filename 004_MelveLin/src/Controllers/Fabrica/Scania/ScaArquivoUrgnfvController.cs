using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The route prefix is ScaGeraArquivoUrgnfv, so the full path is
    /// Fabrica/Scania/ScaGeraArquivoUrgnfv/GeraArquivo.
    /// </summary>
    [Route("Fabrica/Scania/ScaGeraArquivoUrgnfv")]
    [ApiController]
    public class ScaArquivoUrgnfvController : ControllerBase
    {
        #region Construtor

        private const string rota = "Fabrica/Scania/ScaGeraArquivoUrgnfv";
        private readonly ScaArquivoUrgnfvService modulo = new ScaArquivoUrgnfvService();

        #endregion

        #region V1

        /// <summary>
        /// Função que captura os dados para geração do arquivo URGNFV
        /// </summary>
        /// <param name="filtro">Objeto contendo os parâmetros necessários para a geração do arquivo URGNFV</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpPost, Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<String> GeraArquivoUrgnfv([FromBody] ScaArquivoUrgnfvRequest filtro)
        {
            try
            {

                // The generated content is returned as a string with 200; failures are mapped to a
                // status code, defaulting to 500.
                return Ok(modulo.GeraArquivo(filtro));

            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
        #endregion

    }
}
