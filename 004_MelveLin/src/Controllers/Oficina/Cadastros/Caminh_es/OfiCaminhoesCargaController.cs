/*
 * Exposes GET, POST, DELETE and PUT endpoints for truck load records under one route prefix, and
 * each hands its work to a single OfiCaminhoesCargaModulo. A successful call returns either the
 * module's list or a fixed Portuguese confirmation text. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, and the status code and value it produces become the
 * HTTP response. The actions share no state other than that module instance.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros.Caminhões
{
    [Route("Oficina/Cadastros/Caminhoes/MntCaminhoesCarga")]
    [ApiController]
    public class OfiCaminhoesCargaController : ControllerBase
    {
        #region Instancias
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request works with its
        /// own freshly built module instance.
        /// </summary>
        private readonly OfiCaminhoesCargaModulo modulo = new OfiCaminhoesCargaModulo();
        #endregion

        /// <summary>
        /// Buscar as cargas de caminhões cadastradas
        /// </summary>
        /// <returns>Lista com as cargas de caminhões cadastradas</returns>
        #region GetCaminhoesCarga
        [AcceptVerbs("GET")]
        [Route("GetCaminhoesCarga")]
        [ProducesResponseType(typeof(List<OfiCaminhoesCargaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiCaminhoesCargaModel>> Get()
        {
            try
            {
                // Ok wraps whatever list the module returns, so an empty list still answers 200.
                return Ok(modulo.Get());
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // The helper picks the status. If it sets StatusCode to, say, 412, that code is
                // sent; if it leaves it null, the ?? falls back to 500. Its Value becomes the
                // body.
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }
        #endregion

        /// <summary>
        /// Inserir uma nova carga de caminhão
        /// </summary>
        /// <returns>Mensagem de sucesso da inserção</returns>
        [AcceptVerbs("POST")]
        [Route("PostCaminhoesCarga")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        #region PostCaminhoesCarga
        public ActionResult<string> PostCaminhoesCarga(OfiCaminhoesCargaModel model)
        {
            try
            {
                modulo.Insert(model);
                // The confirmation is built only after Insert returns without throwing.
                // string.Format fills {0}, giving "Carga de caminhão inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Carga de caminhão"));

            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }
        #endregion

        /// <summary>
        /// Deletar uma carga de caminhão
        /// </summary>
        /// <returns>Mensagem de sucesso da deleção</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteCaminhoesCarga/{caminhoesCarga}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        #region DeleteCaminhoesCarga
        public ActionResult<string> Delete(long caminhoesCarga)
        {
            try
            {
                // The id comes from the route segment. With ApiController, a segment that cannot
                // bind to long is rejected with 400 before this action runs.
                modulo.Delete(caminhoesCarga);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Carga de caminhão"));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);

            }
        }
        #endregion

        /// <summary>
        /// Editar uma carga de caminhão
        /// </summary>
        /// <returns>Mensagem de sucesso da edição</returns>
        [AcceptVerbs("PUT")]
        [Route("UpdateCaminhoesCarga/{caminhoesCargaOriginal}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        #region PutCaminhoesCarga
        public ActionResult<string> Update(OfiCaminhoesCargaModel model, long caminhoesCargaOriginal)
        {
            try
            {
                // Both the body and the original id taken from the route go to the module, which
                // decides how they combine to find and change the record.
                modulo.Update(model, caminhoesCargaOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Carga de Caminhão"));
            }
            catch(Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }
        #endregion
    }
}
