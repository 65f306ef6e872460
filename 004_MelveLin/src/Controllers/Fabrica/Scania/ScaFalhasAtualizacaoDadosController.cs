/*
 * Exposes two HTTP endpoints over ScaFalhasAtualizacaoDadosService. One posts a
 * ScaFalhasAtualizacaoDadosRequest and returns the FalhasAtualizacaoDadosResult list from
 * BuscaArquivosDiretorio. The other takes a full file path and returns the string that
 * RealizaLeituraArquivo yields. Both actions share the one service instance owned by the
 * controller object, and both turn any exception into a status code and body through
 * ExceptionManager.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [ApiController]
    [Route(rota)]
    public class ScaFalhasAtualizacaoDadosController : ControllerBase
    {
        /// <summary>
        /// Used verbatim as the route template, so the URL path ends in the literal segment
        /// FalhasAtualizacaoDadosController.
        /// </summary>
        private const string rota = "Fabrica/Scania/FalhasAtualizacaoDadosController";
        private readonly ScaFalhasAtualizacaoDadosService modulo = new ScaFalhasAtualizacaoDadosService();


        [HttpPost("ListaArquivos")]
        [ProducesResponseType(200, Type = typeof(List<FalhasAtualizacaoDadosResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FalhasAtualizacaoDadosResult>> ListaArquivosDiretorioFalhasWHI(ScaFalhasAtualizacaoDadosRequest dadosRequest)
        {
            try
            {
                return Ok(modulo.BuscaArquivosDiretorio(dadosRequest));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The status code from RetornaMensagemDeErro is used when present; a null code
                // falls back to 500.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpGet("ObtemArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaLeituraArquivoFalhasWHI(string caminhoCompletoArquivo)
        {
            try
            {
                // caminhoCompletoArquivo is a simple parameter, so it binds from the query string
                // and is passed on unchanged.
                return Ok(modulo.RealizaLeituraArquivo(caminhoCompletoArquivo));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
