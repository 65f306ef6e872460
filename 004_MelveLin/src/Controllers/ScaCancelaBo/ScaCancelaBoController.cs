/*
 * Exposes HTTP endpoints for ScaCancelaBo records under Fabrica/Scania/ScaCancelaBo, with the same
 * set of actions and the same error handling as the other controllers of this pattern. Each action
 * delegates to a ScaCancelaBoService held in a field and returns the service result with status
 * 200. Any exception is turned into a response by ExceptionManager.RetornaMensagemDeErro, whose
 * status code is used, or 500 when it has none.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Application.Fabrica.Scania.Services;
namespace MelveLin.Controllers.ScaCancelaBo
{
    /// <summary>
    /// Resolved from the rota constant below at compile time; the list, read, create, update and
    /// delete routes all hang off this prefix.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaCancelaBoController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCancelaBo";

        /// <summary>
        /// Each controller instance constructs its own service instead of receiving one through
        /// dependency injection, so nothing is shared through this field across controller
        /// instances.
        /// </summary>
        private readonly ScaCancelaBoService modulo = new();

        [HttpGet]
        [Route("Lista/")]
        [ProducesResponseType(200, Type = typeof(List<ScaCancelaBoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCancelaBoModel>> ListaRegistrosScaCancelaBo()
        {
            // The whole service call sits inside the try, so errors raised while reading the list
            // also reach the shared error path below.
            try
            {
                return Ok(modulo.ObterListaScaCancelaBo());
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the built result has no status code, the response falls back to 500 rather
                // than sending the error body with a success code.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda come from the path, so both must be present; a request to Lista
        /// alone is routed to the parameterless overload above instead.
        /// </summary>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaCancelaBoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCancelaBoModel>> ListaRegistrosScaCancelaBo(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaScaCancelaBo(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The identifying fields are sent as a ScaCancelaBoBaseModel in the request body;
        /// ApiController infers body binding for this complex parameter.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCancelaBoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCancelaBoModel> ObtemRegistroScaCancelaBo(ScaCancelaBoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCancelaBo(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The full ScaCancelaBoModel is taken from the body, and the service's string reply
        /// becomes the 200 body unchanged.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCancelaBo(ScaCancelaBoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaCancelaBo(Registro));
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
        public ActionResult<string> AlteraRegistroScaCancelaBo(ScaCancelaBoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model is split before the call: NovosDadosRegistro supplies the new
                // data and IdentificadorRegistro names the record, in that argument order.
                return Ok(modulo.AlteraRegistroScaCancelaBo(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// This delete key differs from the one in the campaign controller: here it is Empresa,
        /// Revenda and Pedido. For example, ExcluiRegistro/2/5/1001 passes 2, 5 and 1001 in that
        /// order.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Pedido}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCancelaBo(int Empresa, int Revenda, int Pedido)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaCancelaBo(Empresa, Revenda, Pedido));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
