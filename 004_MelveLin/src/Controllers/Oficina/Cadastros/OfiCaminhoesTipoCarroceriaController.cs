/*
 * Offers listing, insert, update and delete of truck body types over HTTP. Each action passes its
 * input to one module instance held in a field. On success it answers 200 with either the module's
 * list or a fixed confirmation text. Each action catches any exception and converts it through
 * ExceptionManager.RetornaMensagemDeErro, so module errors reach the client as a response with the
 * status code and body from that conversion.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// Action routes are appended to this prefix. The update action, for example, is reached as PUT
    /// Oficina/Cadastro/Caminhoes/OfiCaminhoesTipoCarroceria/PutOfiCaminhoesTipoCarroceria/7 with
    /// codigo 7.
    /// </summary>
    [Route("Oficina/Cadastro/Caminhoes/OfiCaminhoesTipoCarroceria")]
    [ApiController]
    public class OfiCaminhoesTipoCarroceriaController : ControllerBase
    {

        #region Inicio ofi_CaminhoesTipoCarroceria

        /// <summary>
        /// Created together with the controller. ASP.NET Core builds a new controller per request
        /// by default, so each request gets its own module instance.
        /// </summary>
        OfiCaminhoesTipoCarroceriaModulo Modulo = new OfiCaminhoesTipoCarroceriaModulo();

        [HttpGet, Route("GetOfiCaminhoesTipoCarroceria")]
        [ProducesResponseType(typeof(OfiCaminhoesTipoCarroceriaModel), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<OfiCaminhoesTipoCarroceriaModel>> GetOfiCaminhoesTipoCarroceria()
        {
            // The 208 and 412 responses declared above can only come from the catch branch, since
            // the success path always returns 200.
            try
            {
                return Ok(Modulo.GetOfiCaminhoesTipoCarroceria());
            }
            catch (Exception ex)
            {
                var retornoModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable, and when the conversion sets none, GetValueOrDefault
                // falls back to 500. A model with StatusCode 412 and a text Value, for example,
                // yields a 412 response carrying that text.
                return StatusCode(retornoModel.StatusCode.GetValueOrDefault(500), retornoModel.Value);
            }
        }

        [HttpPost, Route("PostOfiCaminhoesTipoCarroceria")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> PostOfiCaminhoesTipoCarroceria(OfiCaminhoesTipoCarroceriaModel dadosOrigem)
        {
            try
            {
                Modulo.PostOfiCaminhoesTipoCarroceria(dadosOrigem);
                // The text is fixed and sent only after the module call returns without throwing.
                // Nothing the module produces is inspected.
                return Ok("Tipo Carroceria inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retornoModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoModel.StatusCode.GetValueOrDefault(500), retornoModel.Value);
            }
        }

        [HttpPut, Route("PutOfiCaminhoesTipoCarroceria/{codigo}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> PutOfiCaminhoesTipoCarroceria(OfiCaminhoesTipoCarroceriaModel dadosOrigem, long codigo)
        {
            try
            {
                // codigo is taken from the URL path, while dadosOrigem comes from the body, which
                // [ApiController] infers for a complex type.
                Modulo.PutOfiCaminhoesTipoCarroceria(dadosOrigem, codigo);
                return Ok("Tipo Carroceria alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retornoModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoModel.StatusCode.GetValueOrDefault(500), retornoModel.Value);
            }
        }

        [HttpDelete, Route("DeleteOfiCaminhoesTipoCarroceria/{codigo}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> DeleteOfiCaminhoesTipoCarroceria(long codigo)
        {
            try
            {
                // Only the key from the path is used, and no body is read.
                Modulo.DeleteOfiCaminhoesTipoCarroceria(codigo);
                return Ok("Tipo Carroceria excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var retornoModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoModel.StatusCode.GetValueOrDefault(500), retornoModel.Value);
            }
        }
        #endregion Fim ofi_CaminhoesTipoCarroceria
    }
}
