using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Controllers;
using MelveLin.DTO.Models.ScaReservaCredito;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Every action below builds its path on this prefix; changing it moves all five endpoints and
    /// breaks existing callers.
    /// </summary>
    [Route("Fabrica/Scania/ScaReservaCredito")]
    [ApiController]
    public class ScaReservaCreditoController : MelveLinControllerBase<ScaReservaCreditoController>
    {
        /// <summary>
        /// Not read by any action in this class; the route attribute above, not this constant,
        /// decides the URL.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaReservaCredito";

        /// <summary>
        /// Created with the controller, so each request gets its own service instance rather than
        /// one injected and shared.
        /// </summary>
        private readonly ScaReservaCreditoService service = new ScaReservaCreditoService();

        /// <summary>
        /// Método para listar os registros de Scania Reserva Credito
        /// </summary>
        /// <response code="200">Consultar o registro de Scania Reserva Credito</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpGet("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaReservaCreditoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaReservaCreditoModel>> ListaRegistrosScaReservaCredito(int Empresa, int Revenda)
        {
            try
            {
                // The service result is returned as is with 200, so a missing record comes back
                // however the service reports it, not as a 404 here.
                return Ok(service.ObterListaScaReservaCredito(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // Any exception, including ones from the service, is turned into a status code and
                // message by the shared exception manager.
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager leaves the status code unset, 500 is used, so callers always
                // get an error status and never a 200 with an error body.
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }

        }

        /// <summary>
        /// Método para consultar um Scania Reserva Credito
        /// </summary>
        /// <response code="200">Consultar o registro de Scania Reserva Credito</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaReservaCreditoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaReservaCreditoModel> ObtemRegistroScaReservaCredito(ScaReservaCreditoBaseModel Identificador)
        {
            try
            {
                // The identifier arrives in the POST body rather than the URL, so a lookup needs a
                // JSON body with the key fields of the base model.
                return Ok(service.ObterRegistroScaReservaCredito(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }

        /// <summary>
        /// Método para registrar um Scania Reserva Credito
        /// </summary>
        /// <remarks>
        ///
        ///     POST
        /// </remarks>
        /// <response code="200">Em caso de sucesso em criação do registro, é retornado "OK"</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaReservaCredito(ScaReservaCreditoModel Registro)
        {
            try
            {
                // The 200 body is whatever string the service returns, documented as "OK" on
                // success.
                return Ok(service.CriaRegistroScaReservaCredito(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }       
            
        }

        /// <summary>
        /// Método para alterar dados de um registro de Scania Reserva Credito
        /// </summary>
        /// <remarks>
        ///
        ///     PUT
        /// </remarks>
        /// <response code="200">Em caso de sucesso em alteração dos dados do registro, é retornado "OK"</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaReservaCredito(ScaReservaCreditoEstruturaUpdateModel Registro)
        {
            try
            {
                
                // The new data and the key of the record to change travel together in one body;
                // the key part picks the record, the data part replaces its fields.
                return Ok(service.AlteraRegistroScaReservaCredito(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }

        /// <summary>
        /// Método para realizar a exclusão de um registro de Scania Reserva Credito
        /// </summary>
        /// <remarks>
        ///
        ///     DELETE
        /// </remarks>
        /// <response code="200">Em caso de sucesso em exclusão do registro, é retornado "OK"</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpDelete("ExcluiRegistro/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaReservaCredito(int Empresa, int Revenda, long Contato)
        {
            try
            {
                // The record is picked by company, dealer and contact taken from the URL, so all
                // three must be present and numeric or routing fails before this runs.
                return Ok(service.ExcluiRegistroScaReservaCredito(Empresa, Revenda, Contato));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }
    }
}
