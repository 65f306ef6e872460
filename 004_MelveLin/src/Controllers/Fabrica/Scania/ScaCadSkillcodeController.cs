/*
 * Exposes HTTP endpoints that list, fetch, create and update skill code records, passing each
 * request to one ScaCadSkillcodeService held by the controller. Every action wraps its service
 * call in the same try/catch, which turns any exception into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro. When that result carries no code, the response falls
 * back to 500. Only creation maps a unique-key violation message to 412.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaCadSkillcode")]
    [ApiController]
    public class ScaCadSkillcodeController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCadSkillcode";
        /// <summary>
        /// The service is created with the controller, and ASP.NET Core builds controllers per
        /// request by default, so each request works with its own service instance.
        /// </summary>
        private readonly ScaCadSkillcodeService modulo = new ScaCadSkillcodeService();


        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<ScaCadSkillcodeModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ScaCadSkillcodeModel>> ListaRegistrosScaCadSkillcode()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadSkillcode());
            }
            catch (Exception ex)
            {
                // The helper's StatusCode is nullable, so ?? 500 supplies the code when it has
                // none: a result with a null code and a message yields 500 with that message as
                // the body.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The lookup uses POST so the identifier model arrives in the request body, which
        /// [ApiController] binds for complex parameters.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(ScaCadSkillcodeModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaCadSkillcodeModel> ObtemRegistroScaCadSkillcode(ScaCadSkillcodeBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadSkillcode(Identificador));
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
        public ActionResult<string> CriaRegistroScaCadSkillcode(ScaCadSkillcodeRequest Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaCadSkillcode(Registro.GetRegistro()));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The check is an ordinal, case-sensitive match on this exact Portuguese text, so
                // a duplicate reported with any other wording falls through to the general status
                // mapping.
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
        public ActionResult<string> AlteraRegistroScaCadSkillcode(ScaCadSkillcodeUpdateRequest Registro)
        {
            try
            {
                // The key model carries only IdSkillcode copied from the request and is kept apart
                // from the field values returned by GetRegistro(); a request with IdSkillcode 7
                // yields the key { IdSkillcode = 7 }.
                return Ok(modulo.AlteraRegistroScaCadSkillcode(Registro.GetRegistro(), new ScaCadSkillcodeBaseModel { IdSkillcode = Registro.IdSkillcode }));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
