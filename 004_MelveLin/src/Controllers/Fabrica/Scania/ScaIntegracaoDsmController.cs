/*
 * Exposes HTTP endpoints under Fabrica/Scania/IntegracaoDsm. Each one hands its request body
 * straight to a single ScaIntegracaoDsmService instance and returns that service's result with
 * status 200. Every action wraps the call in the same handler: the exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose StatusCode (or 500 when it is null) becomes the
 * response status, with its Value as the body. Only the TSL level update adds a rule of its own,
 * which forces 412 for one message text.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/IntegracaoDsm")]
    [ApiController]
    public class ScaIntegracaoDsmController : ControllerBase
    {


        private const string rota = "Fabrica/Scania/IntegracaoDsm";
        /// <summary>
        /// Created together with the controller, so the service lives as long as the controller
        /// instance and all three actions share it. An exception from its constructor arises when
        /// the controller is activated, outside the actions' catch blocks.
        /// </summary>
        private readonly ScaIntegracaoDsmService modulo = new ScaIntegracaoDsmService();


        [HttpPost]
        [Route("ExecutaIntegracaoDsm")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExecutaIntegracaoDsm(ScaIntegracaoDsmRequest filtro)
        {
            try
            {
                return Ok(modulo.ExecutaIntegracaoDsm(filtro));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                // A null StatusCode falls back to 500, while a mapped 412 passes through
                // unchanged.
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpPost]
        [Route("ImportaArquivoTslDsm")]
        [ProducesResponseType(typeof(List<ScaDsmTslMessageWarehouse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ScaDsmTslMessageWarehouse>> ImportaArquivoTslDsm(ScaArquivoTslDsmRequest filtro)
        {
            try
            {
                return Ok(modulo.ProcessaArquivoTslDsm(filtro));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraNiveisTSL")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraNiveisTslPecItemRevenda(AlteraNiveisTslDsmRequest Registro)
        {
            try
            {
                return Ok(modulo.AlteraNiveisTslPecItemRevenda(Registro));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                // The check runs on the raw exception message, not on the mapped result. Any
                // exception whose text contains this phrase returns 412, even when the mapper
                // chose another code.
                if (Ex.Message.Contains("Nenhum arquivo encontrado"))
                    return StatusCode(412, retorno.Value);
                else
                    return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        
    }
}
