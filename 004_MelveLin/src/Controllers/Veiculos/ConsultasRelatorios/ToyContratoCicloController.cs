/*
 * Provides HTTP endpoints to list, read, create, update and delete contract-cycle records, plus a
 * filtered cycle-contract query. Every action forwards its bound input to the
 * ToyContratoCicloModulo field and wraps the result in a 200 response. Each action catches
 * exceptions itself and passes them to ExceptionManager.RetornaMensagemDeErro, whose StatusCode
 * and Value become the response, with 500 used when no status code is set.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Veiculos.ConsultasRelatorios.Modulos;
using Swashbuckle.AspNetCore.Filters;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyCicloContratoModel;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    /// <summary>
    /// The base route comes from the rota constant declared below, and because a const is a
    /// compile-time value it is allowed as an attribute argument.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ToyContratoCicloController : ControllerBase
    {
        private const string rota = "Veiculos/ConsultasRelatorios/ContratoCiclo";
        /// <summary>
        /// Created per controller instance, which ASP.NET Core makes per request by default, so
        /// module state does not carry over between calls.
        /// </summary>
        private readonly ToyContratoCicloModulo modulo = new ToyContratoCicloModulo();

        [HttpPost]
        [Route("ContratoCicloSelrozo")]
        [SwaggerRequestExample(typeof(ToySugestaoParametrosTela), typeof(ToySugestaoParametrosTelaExample))]
        [ProducesResponseType(typeof(List<ToyCicloContratoModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(List<ToyCicloContratoModel>), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ToyInformacoesCicloContratoModel>> ConsultarContratoCicloSelrozo(ToyContratoCicloFiltroModel toyContratoCicloFiltro)
        {
            try
            {
                List<ToyInformacoesCicloContratoModel> retorno = modulo.SelecionarContratoCiclo(toyContratoCicloFiltro);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // Any exception, including one meant to signal a precondition failure, is
                // translated here rather than by a filter; an error object without a status code
                // yields 500 with errorObject.Value as the body.
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode ?? StatusCodes.Status500InternalServerError, errorObject.Value);
            }

        }
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<ToyContratoCicloModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]

        public ActionResult<List<ToyContratoCicloModel>> ListaRegistrosToyContratoCiclo(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda are bound from the URL path, and because [ApiController] is
                // applied, a segment that cannot convert to int fails model validation and gets an
                // automatic 400 before this body runs.
                return Ok(modulo.ObterListaToyContratoCiclo(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode ?? StatusCodes.Status500InternalServerError, errorObject.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(ToyContratoCicloModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ToyContratoCicloModel> ObtemRegistroToyContratoCiclo([FromBody] ToyContratoCicloBaseModel Identificador)
        {
            try
            {
                // [FromBody] states explicitly what [ApiController] already infers for a complex
                // parameter, and the identifier model goes to the module as received.
                return Ok(modulo.ObterRegistroToyContratoCiclo(Identificador));
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode ?? StatusCodes.Status500InternalServerError, errorObject.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(String), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<String> CriaRegistroToyContratoCiclo([FromBody] ToyContratoCicloModel Registro)
        {
            try
            {
                // The string the module returns becomes the 200 body, so the declared 412 can only
                // come through the catch below, when the translated error carries that status.
                return Ok(modulo.CriaRegistroToyContratoCiclo(Registro));
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode ?? StatusCodes.Status500InternalServerError, errorObject.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(String), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<String> AlteraRegistroToyContratoCiclo(ToyContratoCicloEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper carries both the new data and the key of the record being
                // changed, and the module takes the new data first and the identifier second.
                return Ok(modulo.AlteraRegistroToyContratoCiclo(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode ?? StatusCodes.Status500InternalServerError, errorObject.Value);
            }
        }


        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Chassi}")]
        [ProducesResponseType(typeof(String), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(String), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<String> ExcluiRegistroToyContratoCiclo(int Empresa, int Revenda, String Chassi)
        {
            try
            {
                // Chassi arrives as a raw path-segment string and is passed on without conversion,
                // while Empresa and Revenda go through the same int binding as the list route.
                return Ok(modulo.ExcluiRegistroToyContratoCiclo(Empresa, Revenda, Chassi));
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode ?? StatusCodes.Status500InternalServerError, errorObject.Value);
            }
        }

    }
}
