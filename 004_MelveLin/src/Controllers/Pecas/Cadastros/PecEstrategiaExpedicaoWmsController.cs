/*
 * Exposes HTTP endpoints that read, insert, delete and update PecEstrategiaExpedicaoWms records,
 * keyed by empresa, revenda and estrategia. Each action delegates to one
 * PecEstrategiaExpedicaoWmsModulo call. Reads return the module's result, while writes ignore it
 * and return a fixed confirmation string. Any exception is converted by
 * ExceptionManager.RetornaMensagemDeErro and answered with the status code it reports, or 500 when
 * that code is null.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastros/Estrategia")]
    [ApiController]
    public class PecEstrategiaExpedicaoWmsController : ControllerBase
    {
        /// <summary>
        /// By default the framework builds one controller per request, so each request receives its
        /// own freshly constructed module.
        /// </summary>
        private readonly PecEstrategiaExpedicaoWmsModulo modulo = new();
        /// <summary>
        /// Only 200 and 500 are declared here. These attributes affect API documentation alone, so
        /// a different status reported by the exception helper is still returned at runtime.
        /// </summary>
        [HttpGet("GetTodasEstrategias/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<PecEstrategiaExpedicaoWmsModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecEstrategiaExpedicaoWmsModel>> GetTdsEstrategias(int empresa, int revenda)
        {
            try
            {
                // Returns whatever list the module produces for the given empresa and revenda,
                // with no filtering or paging at this layer.
                return Ok(modulo.SelecionaListaEstrategias(empresa, revenda));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpGet("GetEstrategia/{empresa}/{revenda}/{estrategia}")]
        [ProducesResponseType(typeof(PecEstrategiaExpedicaoWmsModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<PecEstrategiaExpedicaoWmsModel> GetEstrategia(int empresa, int revenda, int estrategia)
        {
            try
            {
                // The three path values identify a single estrategia. Non-integer segments are
                // rejected with 400 by [ApiController] before this runs.
                return Ok(modulo.SelecionaEstrategia(empresa, revenda, estrategia));
            }
            catch (Exception ex)
            {

                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost("PostEstrategia")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> PostEstrategias(PecEstrategiaExpedicaoWmsModel model)
        {
            try
            {
                // The model comes from the JSON body. Any value the insert returns is discarded,
                // and the body is always the same confirmation text.
                modulo.InsertEstrategia(model);
                return Ok($"{"Estrategia"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpDelete("DeleteEstrategia/{empresa}/{revenda}/{estrategia}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DeleteEstrategia(int empresa, int revenda, int estrategia)
        {
            try
            {
                // Delete takes its keys from the path in the same empresa/revenda/estrategia order
                // as GetEstrategia.
                modulo.DeleteEstrategia(empresa, revenda, estrategia);
                return Ok($"{"Estrategia"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// Update takes no route keys, so the record to change must be identified by fields inside
        /// the model itself.
        /// </summary>
        [HttpPut("UpdateEstrategia")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> UpdateEstrategia(PecEstrategiaExpedicaoWmsModel model)
        {
            try
            {
                modulo.UpdateEstrategia(model);
                return Ok($"{"Estrategia"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                // A null StatusCode from the converted result becomes 500 through
                // GetValueOrDefault, and Value becomes the response body.
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }
    }
}
