/*
 * Serves HTTP endpoints to list, fetch, create, update, delete and select warranty type records,
 * each delegating to one ScaCadTipoGarantiaService held by the controller. Every service call here
 * passes null as its last argument. Create and update hand the whole request object to the service
 * rather than a record extracted from it. Failures follow the shared pattern:
 * RetornaMensagemDeErro yields the status and body, with 500 as the fallback and 412 for the
 * unique-key message on create.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// When this prefix is joined with an action route, the trailing slash is absorbed, so the list
    /// endpoint resolves to Fabrica/Scania/ScaCadTipoGarantia/Lista.
    /// </summary>
    [Route("Fabrica/Scania/ScaCadTipoGarantia/")]
    [ApiController]
    public class ScaCadTipoGarantiaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCadTipoGarantia/";
        private readonly ScaCadTipoGarantiaService modulo = new ScaCadTipoGarantiaService();


        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<ScaCadTipoGarantiaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ScaCadTipoGarantiaModel>> ListaRegistrosScaCadTipoGarantia()
        {
            try
            {
                // Null is passed as the service's only argument here, the same trailing null that
                // every action in this controller supplies.
                return Ok(modulo.ObterListaScaCadTipoGarantia(null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(ScaCadTipoGarantiaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaCadTipoGarantiaModel> ObtemRegistroScaCadTipoGarantia(ScaCadTipoGarantiaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadTipoGarantia(Identificador, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroScaCadTipoGarantia(ScaCadTipoGarantiaCriaRegistroRequest Registro)
        {
            try
            {
                // The entire request object goes to the service rather than a GetRegistro()
                // result, so any mapping from request to stored record happens inside the service.
                return Ok(modulo.CriaRegistroScaCadTipoGarantia(Registro, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Only create treats the duplicate case separately: a message containing this
                // exact Portuguese text becomes 412, and anything else uses the helper's status,
                // or 500 when it has none.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                    return StatusCode(412, erro.Value);
                else
                    return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroScaCadTipoGarantia(ScaCadTipoGarantiaUpdateRegistroRequest Registro)
        {
            try
            {
                // The update request is passed whole, so the record key travels inside it instead
                // of being built here as a separate base model.
                return Ok(modulo.AlteraRegistroScaCadTipoGarantia(Registro, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The id comes from the URL segment, so DELETE .../ExcluiRegistroScaCadTipoGarantia/12
        /// binds IdTipoGarantia = 12. A non-numeric segment fails binding, and [ApiController]
        /// answers that with 400 before this body runs.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistroScaCadTipoGarantia/{IdTipoGarantia}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroScaCadTipoGarantia(int IdTipoGarantia)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaCadTipoGarantia(IdTipoGarantia, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The posted body is bound to the parameter's declared type and forwarded unchanged to the
        /// service's selection method, whose SelRegistro result is returned.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroScaCadTipoGarantia")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroScaCadTipoGarantia(ScaCadTipoGarantiaService filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroScaCadTipoGarantia(filtro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
