/*
 * Exposes list, lookup, create, update and delete endpoints for OfiRateioServicoMecanico records
 * under the route "Oficina/OfiRateioServicoMecanico". Every action hands its input to one module
 * instance kept in a field and wraps whatever that module returns in a 200 OK. The controller
 * holds no state beyond that module reference. Every action follows the same error path: any
 * exception goes to ExceptionManager.RetornaMensagemDeErro, and the controller replies with the
 * status code and body it gets back.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    [ApiController]
    [Route(rota)]
    public class OfiRateioServicoMecanicoController : ControllerBase
    {
        /// <summary>
        /// Kept as a const because attribute arguments such as [Route(rota)] must be compile-time
        /// constants.
        /// </summary>
        private const string rota = "Oficina/OfiRateioServicoMecanico";
        /// <summary>
        /// Created inline with each controller instance, so every action handled by that instance
        /// calls the same module object.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiRateioServicoMecanicoModulo modulo = new MelveLin.Oficina.Modulo.OfiRateioServicoMecanicoModulo();

        #region    -----------------------   Métodos API   ---------------------

        /// <summary>
        /// Obtém a lista de OfiRateioServicoMecanico
        /// </summary>
        /// <returns></returns>
        /// <response code="200"></response>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<OfiRateioServicoMecanicoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiRateioServicoMecanicoModel>> ListaRegistrosOfiRateioServicoMecanico()
        {
            try
            {
                // Returns the module's whole list as is, with no paging or filtering applied here.
                return Ok(this.modulo.ObterListaOfiRateioServicoMecanico());
            }
            catch (Exception ex)
            {
                // The error mapper turns the exception into a result whose optional StatusCode and
                // Value become the HTTP status and response body.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// A null status code falls back to 500. If the mapper sets no code, the client
				// gets 500 with the mapper's Value as the body.
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém um registro de OfiRateioServicoMecanico
        /// </summary>
        /// <returns></returns>
        /// <response code="200"></response>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(OfiRateioServicoMecanicoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiRateioServicoMecanicoModel> ObtemRegistroOfiRateioServicoMecanico(OfiRateioServicoMecanicoBaseModel Identificador)
        {
            try
            {
                // The lookup uses POST, so the identifying model comes in the request body;
                // [ApiController] binds complex parameters from the body by default.
                return Ok(this.modulo.ObterRegistroOfiRateioServicoMecanico(Identificador));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Cria um novo registro de OfiRateioServicoMecanico
        /// </summary>
        /// <returns></returns>
        /// <response code="200"></response>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiRateioServicoMecanico(OfiRateioServicoMecanicoModel Registro)
        {
            try
            {
                // The module's string result is sent back unchanged in a 200 response.
                return Ok(this.modulo.CriaRegistroOfiRateioServicoMecanico(Registro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Altera um registro de OfiRateioServicoMecanico
        /// </summary>
        /// <returns></returns>
        /// <response code="200"></response>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiRateioServicoMecanico(OfiRateioServicoMecanicoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model carries both the new data and the identifier. They are passed
                // in that order: new data first, identifier second.
                return Ok(this.modulo.AlteraRegistroOfiRateioServicoMecanico(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The 412 declared above can only reach the client through this path, when the
                // error mapper returns that status code.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de OfiRateioServicoMecanico
        /// </summary>
        /// <returns></returns>
        /// <response code="200"></response>
        /// <response code="412">Identificador do Registro não foi encontrado no sistema</response>
        [HttpDelete, Route("ExcluiRegistro/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiRateioServicoMecanico(long id)
        {
            try
            {
                // The id is bound from the {id} route segment, not from a body.
                return Ok(this.modulo.ExcluiRegistroOfiRateioServicoMecanico(id));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion
    }
}
