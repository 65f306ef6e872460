/*
 * Exposes HTTP endpoints that list, read, create, update and delete ScaDadosGarantiaProdFator
 * records. Each action hands its bound input to one call on the service held in the modulo field
 * and returns that call's result with status 200. Every action wraps its call in the same
 * try/catch: any exception goes to ExceptionManager.RetornaMensagemDeErro, and the ObjectResult it
 * returns supplies the status code and body of the error response. The controller keeps no state
 * beyond that service instance, so the actions can be called in any order.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The route template comes from the rota constant, and each action's path is appended to it;
    /// for example, the list action answers GET Fabrica/Scania/ScaDadosGarantiaProdFator/Lista.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaDadosGarantiaProdFatorController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaDadosGarantiaProdFator";

        /// <summary>
        /// The field initializer creates the service, so each controller instance gets its own
        /// service object rather than one supplied by dependency injection; if the service's
        /// constructor gains parameters, this line must change.
        /// </summary>
        private readonly MelveLin.Application.Fabrica.Scania.Services.ScaDadosGarantiaProdFatorService modulo = new();

        /// <summary>
        /// The ProducesResponseType attributes only describe responses for API metadata; the real
        /// error status is whatever the exception handler's result carries.
        /// </summary>
        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaDadosGarantiaProdFatorModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaDadosGarantiaProdFatorModel>> ListaRegistrosScaDadosGarantiaProdFator()
        {
            try
            {
                return Ok(modulo.ObterListaScaDadosGarantiaProdFator());
            }
            catch (Exception ex)
            {
                // The exception manager turns the caught exception into an ObjectResult; only its
                // status code and value are copied into the new response, so any other settings on
                // that result are dropped.
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is a nullable int: if the manager leaves it unset,
                // GetValueOrDefault(500) makes the response a 500; the ! only silences the
                // compiler's null warning and never throws.
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// The lookup uses POST so the key arrives as a JSON body; [ApiController] infers body
        /// binding for this complex-type parameter.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaDadosGarantiaProdFatorModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaDadosGarantiaProdFatorModel> ObtemRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaDadosGarantiaProdFator(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// This takes a different identifier model than ObtemRegistro and is declared to return a
        /// list, so one key can yield several result rows.
        /// </summary>
        [HttpPost("ObtemGarantia")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdFatorResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdFatorResult>> ObtemRegistroScaDadosGarantiaProdFatorIDGarantia(ScaDadosGarantiaProdFatorIdGarantiaModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaDadosGarantiaProdFatorIDGarantia(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaDadosGarantiaProdFator(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries both the key of the record to change and its new values,
                // and they reach the service as two separate arguments.
                return Ok(modulo.AlteraRegistroScaDadosGarantiaProdFator(Registro.IdentificadorRegistro, Registro.NovosDadosRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// The id comes from the path and binds to a long; a segment that is not a valid long fails
        /// model binding, and [ApiController] then answers 400 before this action runs.
        /// </summary>
        [HttpDelete("ExcluiRegistro/{IdGarantiaProdFator}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaDadosGarantiaProdFator(long IdGarantiaProdFator)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaDadosGarantiaProdFator(IdGarantiaProdFator));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }

        }

        /// <summary>
        /// This deletes by IdGarantia through its own service method, and its distinct path segment
        /// keeps its template from clashing with ExcluiRegistro.
        /// </summary>
        [HttpDelete("ExcluiRegistroIdGarantia/{IdGarantia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaDadosGarantiaProdFatorIdGarantia(long IdGarantia)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaDadosGarantiaProdFatorIdGarantia(IdGarantia));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }

        }
    }
}
