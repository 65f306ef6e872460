using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.SisLog.Modulo;
using MelveLin.Application.Fabrica.Scania.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The route comes from the constant below, so changing that constant moves all three endpoints
    /// at once.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaOsEnviarController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaOsEnviar";

        /// <summary>
        /// A new service instance is created with each controller instance rather than injected, so
        /// each request works with its own service object.
        /// </summary>
        private readonly ScaOsEnviarService modulo = new ScaOsEnviarService();

        public ScaOsEnviarController()
        {
        }

        /// <remarks>
        ///<br />Gravar OS enviar na fila.

        ///<br />StatusRetorno: 1-OK | 2-ERRO.

        ///<br />TipoOs: 1-VN | 2-Retrabalho.

        ///</remarks>
        /// <summary>
        /// Gravar OS enviar da fila
        /// </summary>
        /// <param name="request">Gravar OS enviar da fila</param>
        /// <response code="200">Retorna uma lista daos modelos</response>
        /// <response code="412">Se alguma informação obrigatória não for informada</response>
        /// <response code="500">Erro Geral</response>
        [HttpPost]
        [Route(nameof(GravaFilaOSEnviar))]

        [ProducesResponseType(200, Type = typeof(ScaOsEnviarModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaOsEnviarModel> GravaFilaOSEnviar(ScaOsEnviarRequest request)
        {
            try
            {
                return Ok(modulo.GravaFilaOSEnviar(request));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The failure is written to the system log only for queueing; the list and retry
                // endpoints return the error without logging it. The call is not awaited, so the
                // response does not wait for the log write and a failure while logging does not
                // change the status returned.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                {
                    Processo = EnumListaProcessos.SCANIA_OS,
                    Operacao = 2,
                    Descricao = $"Erro ao gravar na fila OSEnviar: {e.Message}"
                }, e);
                // Falls back to 500 when the mapped error carries no status code, so every
                // unexpected exception still yields an error response with the mapped body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <remarks>
        ///<br />Consulta a fila do OSEnviar.
        ///</remarks>
        /// <summary>
        /// Consulta a fila do OSEnviar
        /// </summary>
        /// <param name="filtro">Consulta OSEnviar</param>
        /// <response code="200">Retorno da consulta</response>
        /// <response code="412">Se alguma informação obrigatória não for informada</response>
        /// <response code="500">Erro Geral</response>
        [HttpPost]
        [Route(nameof(ListaFilaOSEnviar))]

        [ProducesResponseType(200, Type = typeof(ScaOsEnviarFiltroModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaOsEnviarFiltroModel> ListaFilaOSEnviar(ScaOsEnviarFiltroRequest filtro)
        {
            try
            {
                // Listing uses POST so the filter travels in the request body.
                return Ok(modulo.ObterListaScaOsEnviarFiltro(filtro));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <remarks>
        ///<br />Altera tentativa de envio OS para a Scania.
        ///</remarks>
        /// <summary>
        /// Altera tentativa de envio OS para a Scania
        /// </summary>
        /// <param name="sequencia">Informa os itens que será alterado a tentativa</param>
        /// <response code="200">Retorna que atualizou com sucesso</response>
        /// <response code="412">Se alguma informação obrigatória não for informada</response>
        /// <response code="500">Erro Geral</response>
        [HttpPost]
        [Route("ReprocessarOsEnviarDD")]
        
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraTentativaStatusScaOsEnviar(ScaListaReprocessarOsEnviarDD sequencia)
        {
            try
            {
                // The route name differs from the method name, so renaming this method does not
                // change its URL, unlike the other two endpoints, whose routes follow their method
                // names.
                return Ok(modulo.AlteraTentativaStatusScaOsEnviar(sequencia));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
