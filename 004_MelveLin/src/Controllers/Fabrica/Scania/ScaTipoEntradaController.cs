/*
 * Offers list, single-record, create, update and delete endpoints for ScaTipoEntrada records, and
 * each request is handed to one call on a ScaTipoEntradaService owned by the controller.
 * Successful calls return the service result with status 200, as models for reads and a string for
 * writes. Exceptions from any action go through ExceptionManager, which supplies the status code
 * and body, with 500 used when no code is given. Records are keyed by a text TipoEntrada value
 * rather than a number, and that key shapes the delete route.
 */
#region Bibliotecas
using System;
using MelveLin.DTO.Models.Fabrica;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Utils;
#endregion

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaTipoEntrada")]
    [ApiController]
    public class ScaTipoEntradaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaTipoEntrada";

        /// <summary>
        /// A fresh service is built with each controller instance, and ASP.NET Core by default
        /// creates a controller per request.
        /// </summary>
        private readonly ScaTipoEntradaService service = new ScaTipoEntradaService();

        /// <summary>
        /// Seleciona a lista de ScaTipoEntrada
        /// </summary>
        /// <returns>ScaTipoEntrada</returns>
        [Route("Lista")]
        [HttpGet]
        [ProducesResponseType(typeof(List<ScaTipoEntradaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<List<ScaTipoEntradaModel>> ListaRegistrosScaTipoEntrada()
        {
            try
            {
                // The null argument is forwarded untouched, and the resulting list is serialized
                // in full as the 200 body.
                return Ok(service.ObterListaScaTipoEntrada(null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Seleciona um registro da tabela ScaTipoEntrada
        /// </summary>
        /// <returns>ScaTipoEntrada</returns>
        [Route("ObtemRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(ScaTipoEntradaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<ScaTipoEntradaModel> ObtemRegistroScaTipoEntrada(ScaTipoEntradaBaseModel Identificador)
        {
            try
            {
                // [ApiController] reads Identificador from the JSON body of this POST, and a
                // request with no body is refused with 400 before it reaches the service.
                return Ok(service.ObterRegistroScaTipoEntrada(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Cria um registro na tabela ScaTipoEntrada
        /// </summary>
        /// <returns>String</returns>
        [Route("CriaRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<string> CriaRegistroScaTipoEntrada(ScaTipoEntradaModel Registro)
        {
            try
            {
                // Registro is the complete model from the request body. If model validation on it
                // fails, [ApiController] returns 400 with the validation problems and this call
                // never runs.
                return Ok(service.CriaRegistroScaTipoEntrada(Registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Altera um registro na tabela ScaTipoEntrada
        /// </summary>
        /// <returns>String</returns>
        [Route("AlteraRegistro")]
        [HttpPut]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<string> AlteraRegistroScaTipoEntrada(ScaTipoEntradaEstruturaUpdateModel Registro)
        {
            try
            {
                // The wrapper body is split into its new data and its identifier, which are passed
                // in that order. Parts missing from the JSON reach the service as null.
                return Ok(service.AlteraRegistroScaTipoEntrada(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Exclui um registro na tabela ScaTipoEntrada
        /// </summary> 
        /// <returns>String</returns>
        [Route("ExcluiRegistro/{TipoEntrada}")]
        [HttpDelete]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<string> ExcluiRegistroScaTipoEntrada(string TipoEntrada)
        {
            try
            {
                // TipoEntrada is the URL segment after routing decodes it, so DELETE
                // ExcluiRegistro/AB sends "AB". As a string it binds to any non-empty segment, so
                // unlike a numeric key, no binding error comes before the service call.
                return Ok(service.ExcluiRegistroScaTipoEntrada(TipoEntrada, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
