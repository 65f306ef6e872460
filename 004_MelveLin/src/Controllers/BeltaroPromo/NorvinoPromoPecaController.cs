/*
 * Exposes list, fetch, create, update and delete HTTP endpoints for NorvinoPromoPeca records. Each
 * action is a thin wrapper: it hands the request data to one NorvinoPromoPecaModulo call and
 * returns the result as 200. The module is the only state. Every action catches any exception the
 * same way: ExceptionManager maps the exception to a status code and a body, and the action sends
 * those back, using 500 when no code is set.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// Routes are fixed under BeltaroPromo/NorvinoPromoPeca, so renaming the class leaves the URLs
    /// as they are.
    /// </summary>
    [Route("BeltaroPromo/NorvinoPromoPeca")]
    [ApiController]
    public class NorvinoPromoPecaController : ControllerBase
    {
        private const string rota = "BeltaroPromo/NorvinoPromoPeca";
        /// <summary>
        /// Built with the controller. ASP.NET Core creates a controller per request by default, so
        /// the module is not shared across requests.
        /// </summary>
        private readonly NorvinoPromoPecaModulo modulo = new();

        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<NorvinoPromoPecaModel>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<NorvinoPromoPecaModel>> ListaRegistrosNorvinoPromoPeca()
        {
            try
            {
                // The module's list is returned as is, so an empty list still produces a 200 with
                // an empty JSON array.
                return Ok(modulo.ObterListaNorvinoPromoPeca());
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                // Example: if the mapped result carries StatusCode 412, the client gets 412 with
                // res.Value as the body. If StatusCode is null, the ?? operator turns it into 500.
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// Fetching one record is a POST, so the identifier arrives as a NorvinoPromoPecaBaseModel
        /// in the JSON body rather than in the route or query string.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(NorvinoPromoPecaModel), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<NorvinoPromoPecaModel> ObtemRegistroNorvinoPromoPeca([FromBody] NorvinoPromoPecaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroNorvinoPromoPeca(Identificador));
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
        public ActionResult<String> CriaRegistroNorvinoPromoPeca([FromBody] NorvinoPromoPecaModel Registro)
        {
            try
            {
                // The module's string result for the creation goes back to the client unchanged in
                // the 200 body.
                return Ok(modulo.CriaRegistroNorvinoPromoPeca(Registro));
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
        public ActionResult<String> AlteraRegistroNorvinoPromoPeca([FromBody] NorvinoPromoPecaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model carries both parts. They are unpacked here and passed with the
                // new data first and the identifier second. Under default settings,
                // [ApiController] rejects an empty body with 400 before this runs, but either
                // member can still be null.
                return Ok(modulo.AlteraRegistroNorvinoPromoPeca(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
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
        public ActionResult<String> ExcluiRegistroNorvinoPromoPeca([FromRoute] long Id)
        {
            try
            {
                // Id is bound from the route segment as a long. A segment that does not parse
                // fails model binding, and [ApiController] answers 400 without entering this
                // method.
                return Ok(modulo.ExcluiRegistroNorvinoPromoPeca(Id));
            }
            catch (Exception err)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
    }
}
