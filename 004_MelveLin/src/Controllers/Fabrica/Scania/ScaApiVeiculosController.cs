/*
 * Exposes five POST endpoints under Fabrica/Scania/ApiVeiculos. Each one passes a filter object
 * from the request body to a single ScaIntegracaoSiconNetService instance and returns the Content
 * of the awaited result as a 200 response. The controller adds no logic of its own, since all
 * querying happens in the service. Every action uses the same catch block, which hands the
 * exception to ExceptionManager.RetornaMensagemDeErro and replies with the status and value it
 * produces, or 500 when it gives no status.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania.IntegracaoSiconNet;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.ExceptionManager;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// This prefix is joined with each action's Route to form the full path, for example POST
    /// Fabrica/Scania/ApiVeiculos/ObterDadosMotor. ApiController binds the complex filter
    /// parameters from the JSON body and answers invalid models with a 400 before the action body
    /// runs.
    /// </summary>
    [Route("Fabrica/Scania/ApiVeiculos")]
    [ApiController]
    public class ScaApiVeiculosController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ApiVeiculos";

        /// <summary>
        /// The service is created with the controller object rather than injected, so each
        /// controller instance holds its own service, and all five actions call through this one
        /// field.
        /// </summary>
        private MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoSiconNetService service = new MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoSiconNetService();

        /// <summary>
        /// AcceptVerbs limits the route to POST, so the filter travels in the body even though the
        /// action only reads data. The ProducesResponseType attributes feed API metadata only, and
        /// the real error status is chosen in the catch block.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterCampanhasVigentes")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ScaSiconNetCampanhasVigentesResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<List<ScaSiconNetCampanhasVigentesResult>>> ObterCampanhasVigentes(ScaSiconNetCampanhasVigentesFiltroRequest filtro)
        {
            try
            {
                // The call is awaited inside the try, so faults from the asynchronous service call
                // are caught below instead of escaping the action.
                var retorno = await service.ObterCampanhasVigentes(filtro);

                // Only the Content member of the service result is serialized, and nothing else on
                // retorno reaches the caller.
                return Ok(retorno.Content);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable, so a value such as 412 is returned as given while null
                // falls back to 500. erro.Value becomes the response body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        
        /// <summary>
        /// Follows the same steps as ObterCampanhasVigentes: forward the filter, return Content,
        /// and map any exception. No 404 is declared in metadata here, but the catch still returns
        /// whatever status the mapper picks.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterProcessosVeiculo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ScaSiconNetProcessosVeiculoResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<List<ScaSiconNetProcessosVeiculoResult>>> ObterProcessosVeiculo(ScaSiconNetProcessosVeiculoFiltroRequest filtro)
        {
            try
            {
                var retorno = await service.ObterProcessosVeiculo(filtro);

                return Ok(retorno.Content);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Returns a single object instead of a list, with the same error handling as the list
        /// endpoints.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterDadosOnibus")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ScaIntegracaoSiconNetDadosProdutoResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<ScaIntegracaoSiconNetDadosProdutoResult>> ObterDadosOnibus(ScaIntegracaoSiconNetDadosProdutoFiltroRequest filtro)
        {
            try
            {
                var retorno = await service.ObterDadosOnibus(filtro);

                return Ok(retorno.Content);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterBrirazosRevisoes")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ScaIntegracaoSiconNetBrirazosRevisoesResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<List<ScaIntegracaoSiconNetBrirazosRevisoesResult>>> ObterBrirazosRevisoes(ScaIntegracaoSiconNetBrirazosRevisoesFiltroRequest filtro)
        {
            try
            {
                var retorno = await service.ObterBrirazosRevisoes(filtro);

                return Ok(retorno.Content);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Returns a single-object result and handles errors exactly as ObterDadosOnibus does.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterDadosMotor")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ScaIntegracaoSiconNetDadosMotorResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<ScaIntegracaoSiconNetDadosMotorResult>> ObterDadosMotor(ScaIntegracaoSiconNetDadosMotorFiltroRequest filtro)
        {
            try
            {
                var retorno = await service.ObterDadosMotor(filtro);

                return Ok(retorno.Content);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
