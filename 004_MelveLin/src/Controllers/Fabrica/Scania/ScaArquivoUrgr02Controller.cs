using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The route prefix is ScaGeraArquivoUrgr02, so the full path is
    /// Fabrica/Scania/ScaGeraArquivoUrgr02/GeraArquivo.
    /// </summary>
    [Route("Fabrica/Scania/ScaGeraArquivoUrgr02")]
    [ApiController]
    public class ScaArquivoUrgr02Controller : ControllerBase
    {
        #region Construtor

        private const string rota = "Fabrica/Scania/ScaGeraArquivoUrgr02";
        private readonly ScaArquivoUrgr02Service modulo = new ScaArquivoUrgr02Service();

        #endregion

        #region V1

        /// <summary>
        /// Função que captura os dados para geração do arquivo URGR02
        /// </summary>
        /// <param name="filtro">Objeto contendo os parâmetros necessários para a geração do arquivo URGR02</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpPost, Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<String> GeraArquivoUrgr02([FromBody] ScaArquivoUrgr02Request filtro)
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
