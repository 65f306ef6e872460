/*
 * Serves HTTP create, read, update, delete and list operations for NorvinoPromoServico records.
 * Each action forwards its bound input to a matching NorvinoPromoServicoModulo method and wraps
 * the return value in a 200. Exceptions from the module never escape: each action passes them to
 * ExceptionManager.RetornaMensagemDeErro and replies with the status code and value it produces.
 * When that status code is null, the action replies with 500.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// Routes are fixed under BeltaroPromo/NorvinoPromoServico. This controller mirrors the parts
    /// promotion controller endpoint for endpoint.
    /// </summary>
    [Route("BeltaroPromo/NorvinoPromoServico")]
    [ApiController]
    public class NorvinoPromoServicoController : ControllerBase
    {
        private const string rota = "BeltaroPromo/NorvinoPromoServico";
        /// <summary>
        /// The controller's only working state. Because controllers are activated per request by
        /// default, each request gets a fresh module.
        /// </summary>
        private readonly NorvinoPromoServicoModulo modulo = new();

        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<NorvinoPromoServicoModel>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<NorvinoPromoServicoModel>> ListaRegistrosNorvinoPromoServico()
        {
            try
            {
                // No filtering or paging happens here. Whatever list the module builds is
                // serialized whole.
                return Ok(modulo.ObterListaNorvinoPromoServico());
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                // Trace: an exception mapped to a result whose StatusCode is null leaves the ??
                // operator to pick 500, and res.Value still becomes the response body.
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// Lookup by identifier is a POST with a NorvinoPromoServicoBaseModel body, not a GET with
        /// a route parameter, so clients must send JSON.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(NorvinoPromoServicoModel), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<NorvinoPromoServicoModel> ObtemRegistroNorvinoPromoServico([FromBody] NorvinoPromoServicoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroNorvinoPromoServico(Identificador));
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<String> CriaRegistroNorvinoPromoServico([FromBody] NorvinoPromoServicoModel Registro)
        {
            try
            {
                // The string returned by the module on creation is relayed verbatim inside the 200
                // response.
                return Ok(modulo.CriaRegistroNorvinoPromoServico(Registro));
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<String> AlteraRegistroNorvinoPromoServico([FromBody] NorvinoPromoServicoEstruturaUpdateModel Registro)
        {
            try
            {
                // NorvinoPromoServicoEstruturaUpdateModel is split into NovosDadosRegistro and
                // IdentificadorRegistro, passed in that order. An empty request body is refused
                // with 400 by [ApiController] under default settings, but nothing here checks the
                // two members for null.
                return Ok(modulo.AlteraRegistroNorvinoPromoServico(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistro/{Id}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<String> ExcluiRegistroNorvinoPromoServico([FromRoute] long Id)
        {
            try
            {
                // The route value {Id} must parse as a long. Otherwise model binding fails and
                // [ApiController] returns 400 before the module is reached.
                return Ok(modulo.ExcluiRegistroNorvinoPromoServico(Id));
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                // Same mapping as the other actions: a 412 from ExceptionManager stays 412, and a
                // null code becomes 500.
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
    }
}
