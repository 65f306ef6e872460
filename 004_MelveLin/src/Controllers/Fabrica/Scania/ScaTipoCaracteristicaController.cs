/*
 * Provides list, read, create, update and delete endpoints for ScaTipoCaracteristica records, and
 * each action is a thin wrapper over one call on the controller's ScaTipoCaracteristicaService.
 * Reads return models, and the write actions return the string produced by the service, all with
 * status 200. Every action catches any exception and lets ExceptionManager choose the status code
 * and body, using 500 when it supplies no code.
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
    [Route("Fabrica/Scania/ScaTipoCaracteristica")]
    [ApiController]
    public class ScaTipoCaracteristicaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaTipoCaracteristica";

        /// <summary>
        /// Instantiated with each controller, and therefore once per request under the default
        /// ASP.NET Core controller lifetime.
        /// </summary>
        private readonly ScaTipoCaracteristicaService service = new ScaTipoCaracteristicaService();

        /// <summary>
        /// Seleciona a lista de ScaTipoCaracteristica
        /// </summary>
        /// <returns>ScaTipoCaracteristica</returns>
        [Route("Lista")]
        [HttpGet]
        [ProducesResponseType(typeof(List<ScaTipoCaracteristicaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<List<ScaTipoCaracteristicaModel>> ListaRegistrosScaTipoCaracteristica()
        {
            try
            {
                // Passes null as the only argument, and the whole list goes back as one JSON array
                // because this action does no paging.
                return Ok(service.ObterListaScaTipoCaracteristica(null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Seleciona um registro da tabela ScaTipoCaracteristica
        /// </summary>
        /// <returns>ScaTipoCaracteristica</returns>
        [Route("ObtemRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(ScaTipoCaracteristicaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<ScaTipoCaracteristicaModel> ObtemRegistroScaTipoCaracteristica(ScaTipoCaracteristicaBaseModel Identificador)
        {
            try
            {
                // The identifier model arrives in the JSON body of this POST, where
                // [ApiController] reads it and rejects an empty body with 400.
                return Ok(service.ObterRegistroScaTipoCaracteristica(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Cria um registro na tabela ScaTipoCaracteristica
        /// </summary>
        /// <returns>String</returns>
        [Route("CriaRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<string> CriaRegistroScaTipoCaracteristica(ScaTipoCaracteristicaModel Registro)
        {
            try
            {
                // The string the service returns is sent back as the 200 body, so a failure must
                // come as an exception to reach the error mapping below.
                return Ok(service.CriaRegistroScaTipoCaracteristica(Registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Altera um registro na tabela ScaTipoCaracteristica
        /// </summary>
        /// <returns>String</returns>
        [Route("AlteraRegistro")]
        [HttpPut]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<string> AlteraRegistroScaTipoCaracteristica(ScaTipoCaracteristicaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries two parts: NovosDadosRegistro holds the new values and
                // IdentificadorRegistro names the record to change, and they are passed in that
                // order. If either property is absent from the JSON, it arrives as null and is
                // forwarded as null.
                return Ok(service.AlteraRegistroScaTipoCaracteristica(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Exclui um registro na tabela ScaTipoCaracteristica
        /// </summary> 
        /// <returns>String</returns>
        [Route("ExcluiRegistro/{CodCaracteristica}")]
        [HttpDelete]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<string> ExcluiRegistroScaTipoCaracteristica(int CodCaracteristica)
        {
            try
            {
                // CodCaracteristica comes from the URL segment, so DELETE ExcluiRegistro/12
                // deletes with code 12. A non-numeric segment fails binding, and [ApiController]
                // then answers 400 without calling the service.
                return Ok(service.ExcluiRegistroScaTipoCaracteristica(CodCaracteristica, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
