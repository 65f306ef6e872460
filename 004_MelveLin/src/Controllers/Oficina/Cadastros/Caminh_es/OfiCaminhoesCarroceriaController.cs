/*
 * Provides list, insert, delete and update endpoints for carroceria records under
 * Oficina/Cadastros/Caminhoes/MntCaminhoesCarroceria. Every operation is delegated to an
 * OfiCaminhoesCarroceriaModulo created with the controller. The read action returns the module's
 * list. The write actions answer with a fixed confirmation string built here rather than from
 * module data. A failure in any action goes through ExceptionManager.RetornaMensagemDeErro and
 * produces its status code, or 500.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros.Caminhões
{
    [Route("Oficina/Cadastros/Caminhoes/MntCaminhoesCarroceria")]
    [ApiController]
    public class OfiCaminhoesCarroceriaController : ControllerBase
    {
        OfiCaminhoesCarroceriaModulo modulo = new OfiCaminhoesCarroceriaModulo();

        [HttpGet("GetCaminhoesCarroceria")]
        [ProducesResponseType(typeof(List<OfiCaminhoesCarroceriaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiCaminhoesCarroceriaModel>> Get()
        {
            try
            {
                // Get takes no parameters, so it returns the full list the module produces.
                var result = modulo.Get();
                return Ok(result);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost("PostCaminhoesCarroceria")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> PostCaminhoesCarroceria(OfiCaminhoesCarroceriaModel model)
        {
            try
            {
                modulo.Insert(model);
                // string.Format only inserts a constant label, so the response never says which
                // record was inserted.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Carroceria de caminhão"));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        /// <summary>
        /// The {caminhoesCarroceria} segment binds to the int parameter. A segment that does not
        /// parse as an int fails model binding, and [ApiController] answers that with 400 before
        /// this method runs.
        /// </summary>
        [Route("DeleteCaminhoesCarroceria/{caminhoesCarroceria}")]
        [HttpDelete]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Delete(int caminhoesCarroceria)
        {
            try
            {
                modulo.Delete(caminhoesCarroceria);
                // The success text is sent once modulo.Delete returns without throwing; nothing
                // here checks whether a row with that key existed.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Carroceria de caminhão"));
            }
            catch (Exception e)
            {

                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The original key comes from the URL and the new values come from the body; both go to
        /// modulo.Update, with the model first.
        /// </summary>
        [Route("UpdateCaminhoesCarroceria/{caminhoesCarroceriaOriginal}")]
        [HttpPut]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Update(OfiCaminhoesCarroceriaModel model
            , int caminhoesCarroceriaOriginal)
        {
            try
            {
                modulo.Update(model, caminhoesCarroceriaOriginal);
                // As with insert and delete, the message is constant and reports nothing about
                // what changed.
                return Ok(string.Format("{0} alterado com sucesso!", "Carroceria de Caminhão"));
            }
            catch (Exception e)
            {

                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
