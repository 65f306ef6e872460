using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The route prefix is ScaGeraArquivoUrgnot, so the full path is
    /// Fabrica/Scania/ScaGeraArquivoUrgnot/GeraArquivo.
    /// </summary>
    [Route("Fabrica/Scania/ScaGeraArquivoUrgnot")]
    [ApiController]
    public class ScaArquivoUrgnotController : ControllerBase
    {
        #region Construtor

        private const string rota = "Fabrica/Scania/ScaGeraArquivoUrgnot";
        private readonly ScaArquivoUrgnotService modulo = new ScaArquivoUrgnotService();

        #endregion

        #region V1

        /// <summary>
        /// Função que captura os dados para geração do arquivo URGNOT
        /// </summary>
        /// <param name="filtro">Objeto contendo os parâmetros necessários para a geração do arquivo URGNOT</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpPost, Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<String> GeraArquivoUrgnot([FromBody] ScaArquivoUrgnotRequest filtro)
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
