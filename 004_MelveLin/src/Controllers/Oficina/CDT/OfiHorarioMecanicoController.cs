/*
 * Provides GET, POST, PUT and DELETE endpoints for mechanic schedule records, each delegating to
 * one OfiHorarioMecanicoModulo instance. Every action wraps its module call in try/catch.
 * Exceptions go to ExceptionManager.RetornaMensagemDeErro, whose status code and value become the
 * response. Write actions return a fixed Portuguese success message rather than the stored record.
 */
#region

using MelveLin.DTO.Models.Oficina.CDT;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Net;

#endregion

namespace MelveLin.Controllers.Oficina.CDT
{
    /// <summary>
    /// Action routes are appended to this prefix, so the GET below answers at
    /// Cadastro/OfiHorarioMecanico/{empresa}/{revenda}.
    /// </summary>
    [ApiController]
    [Route("Cadastro")]
    public class OfiHorarioMecanicoController : ControllerBase
    {

        /// <summary>
        /// Created with each controller instance and used by all four actions.
        /// </summary>
        private readonly OfiHorarioMecanicoModulo _ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo();

        /// <summary>
        /// A request to Cadastro/OfiHorarioMecanico/1/3 binds empresa=1 and revenda=3 from the
        /// route and returns the module's list.
        /// </summary>
        [HttpGet]
        [Route("OfiHorarioMecanico/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<OfiHorariosMecanicoModels>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiHorariosMecanicoModels>> Get(int empresa, int revenda)
        {
            try
            {
                return Ok(this._ofiHorarioMecanicoModulo.GetOfiHorarioMecanico(empresa, revenda));
            }
            catch (Exception exception)
            {
                // The error helper converts the exception into a result whose StatusCode and Value
                // are copied into the response.
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // When the helper gives no status code, the response falls back to 500.
                return StatusCode(objectResult.StatusCode ?? (int)HttpStatusCode.InternalServerError, objectResult.Value);
            }
        }
        
        /// <summary>
        /// The model has no route value here, so it binds from the request body.
        /// </summary>
        [HttpPost]
        [Route("OfiHorarioMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Post(OfiHorariosMecanicoModels model)
        {
            try
            {
                this._ofiHorarioMecanicoModulo.PostOfiHorarioMecanico(model);
                // The format call yields "Horario de Mecânico inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Horario de Mecânico"));
            }
            catch (Exception exception)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? (int)HttpStatusCode.InternalServerError, objectResult.Value);
            }
        }
        
        /// <summary>
        /// The model comes from the body and horarioOriginal from the last route segment, and both
        /// are passed to the module.
        /// </summary>
        [HttpPut]
        [Route("OfiHorarioMecanico/{horarioOriginal}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Put(OfiHorariosMecanicoModels model, int horarioOriginal)
        {
            try
            {
                this._ofiHorarioMecanicoModulo.PutOfiHorarioMecanico(model, horarioOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Horario de Mecânico"));
            }
            catch (Exception exception)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? (int)HttpStatusCode.InternalServerError, objectResult.Value);
            }
        }
        
        /// <summary>
        /// The record is identified only by the three route values: empresa, revenda and horario.
        /// </summary>
        [HttpDelete]
        [Route("OfiHorarioMecanico/{empresa}/{revenda}/{horario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Delete(int empresa, int revenda, int horario)
        {
            try
            {
                this._ofiHorarioMecanicoModulo.DeleteOfiHorarioMecanico(empresa, revenda, horario);
                // The response text is fixed and does not report how many records the module
                // actually removed.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Horario de Mecânico"));
            }
            catch (Exception exception)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? (int)HttpStatusCode.InternalServerError, objectResult.Value);
            }
        }
    }
}
