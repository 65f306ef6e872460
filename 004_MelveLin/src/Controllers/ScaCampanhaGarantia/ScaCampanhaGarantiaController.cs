/*
 * Exposes HTTP endpoints to list, read, create, change and delete ScaCampanhaGarantia records
 * under the Fabrica/Scania/ScaCampanhaGarantia route, passing each request straight to one
 * ScaCampanhaGarantiaService held in a field. Every action has the same shape: call the service,
 * wrap its result in a 200 response, and on any exception let
 * ExceptionManager.RetornaMensagemDeErro build an error result. That result's status code and body
 * are then copied into the response, with 500 used when it carries no status code.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Application.Fabrica.Scania.Services;
namespace MelveLin.Controllers.ScaCampanhaGarantia
{
    /// <summary>
    /// The attribute can use the rota constant declared below because constants are resolved at
    /// compile time; each action's own route is appended to this prefix.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaCampanhaGarantiaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCampanhaGarantia";

        /// <summary>
        /// The service is created with the controller rather than injected, so each controller
        /// instance owns its own service; ASP.NET Core normally builds a controller per request.
        /// </summary>
        private readonly ScaCampanhaGarantiaService modulo = new();

        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCampanhaGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCampanhaGarantiaModel>> ListaRegistrosScaCampanhaGarantia()
        {
            // Every exception type is caught here, so the 412 and 500 responses declared above
            // depend entirely on how RetornaMensagemDeErro maps exceptions to results.
            try
            {                
                return Ok(modulo.ObterListaScaCampanhaGarantia());
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ObjectResult.StatusCode is nullable, and StatusCode needs an int, so ?? 500
                // makes a result without a code go out as a server error.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// This overload has the same name as the parameterless list and is told apart only by its
        /// route segments; a non-integer segment fails binding, and under ApiController the request
        /// gets a 400 before this method runs.
        /// </summary>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaCampanhaGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCampanhaGarantiaModel>> ListaRegistrosScaCampanhaGarantia(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaScaCampanhaGarantia(Empresa,Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// POST lets the key fields travel in the request body as a ScaCampanhaGarantiaBaseModel,
        /// which ApiController binds from the body because it is a complex type.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCampanhaGarantiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCampanhaGarantiaModel> ObtemRegistroScaCampanhaGarantia(ScaCampanhaGarantiaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCampanhaGarantia(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCampanhaGarantia(ScaCampanhaGarantiaModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaCampanhaGarantia(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCampanhaGarantia(ScaCampanhaGarantiaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update payload carries two parts. They are passed to the service in this
                // order: NovosDadosRegistro with the new values first, then IdentificadorRegistro
                // locating the record.
                return Ok(modulo.AlteraRegistroScaCampanhaGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The three route values form the key and are passed on in route order. For example,
        /// DELETE .../ExcluiRegistro/1/20/300 calls the service with Empresa 1, CodCampanha 20 and
        /// CodProduto 300.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{CodCampanha}/{CodProduto}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCampanhaGarantia(int Empresa, int CodCampanha, int CodProduto)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaCampanhaGarantia(Empresa, CodCampanha, CodProduto));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
