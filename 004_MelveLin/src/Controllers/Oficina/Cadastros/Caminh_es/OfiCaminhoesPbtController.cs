/*
 * Exposes list, fetch-one, create, update and delete endpoints for OfiCaminhoesPbt records under
 * Oficina/Cadastros/Caminhoes/MntCaminhoesPbt. Each endpoint is a thin wrapper around one method
 * of an OfiCaminhoesPbtModulo created with the controller. Unlike the carroceria controller, the
 * write actions return the module's own string result as the 200 body instead of composing a
 * message. Exceptions from any action are mapped by ExceptionManager.RetornaMensagemDeErro to a
 * status code and body, with 500 as the fallback. The 412 declared on every action is only API
 * description and can arise only through that mapping.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros.Caminhões
{
    [Route("Oficina/Cadastros/Caminhoes/MntCaminhoesPbt")]
    [ApiController]
    public class OfiCaminhoesPbtController : ControllerBase
    {
        const string rota = "Oficina/Cadastros/Caminhoes/MntCaminhoesPbt";

        OfiCaminhoesPbtModulo modulo = new OfiCaminhoesPbtModulo();

        [HttpGet("Lista")]
        [ProducesResponseType(typeof(List<OfiCaminhoesPbtModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiCaminhoesPbtModel>> ListaRegistrosOfiCaminhoesPbt()
        {
            try
            {
                // The list comes straight from modulo.Get with no filtering or paging here.
                return Ok(modulo.Get());
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Fetching one record is a POST that takes a whole model as its lookup input, so the
        /// identifying fields travel in the body rather than the URL.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(typeof(OfiCaminhoesPbtModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OfiCaminhoesPbtModel> ObtemRegistroOfiCaminhoesPbt(OfiCaminhoesPbtModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroOfiCaminhoesPbt(Identificador));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroOfiCaminhoesPbt(OfiCaminhoesPbtModel Registro)
        {
            try
            {
                // Whatever string the module returns becomes the confirmation body.
                return Ok(modulo.CriaRegistroOfiCaminhoesPbt(Registro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Keys here are long, unlike the int key in the carroceria controller. The original key
        /// from the path and the new values from the body are passed to the module, with the model
        /// first.
        /// </summary>
        [HttpPut("AlteraRegistro/{caminhoesPbtOriginal}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroOfiCaminhoesPbt(OfiCaminhoesPbtModel Registro,
                                                                  long caminhoesPbtOriginal)
        {
            try
            {
                return Ok(modulo.AlteraRegistroOfiCaminhoesPbt(Registro,
                                                               caminhoesPbtOriginal));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The {CaminhoesPbt} segment binds to the long parameter by name. A segment that does not
        /// parse as a long is rejected with 400 by [ApiController] before the module is called.
        /// </summary>
        [HttpDelete("ExcluiRegistro/{CaminhoesPbt}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroOfiCaminhoesPbt(long CaminhoesPbt)
        {
            try
            {
                // The module's returned string is the response body, so any wording about the
                // deletion comes from the module.
                return Ok(modulo.ExcluiRegistroOfiCaminhoesPbt(CaminhoesPbt));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
