/*
 * Maintains the links between an empresa/revenda pair and partners. It lists the partners
 * available, lists the links already registered, inserts a link and removes one. Every action
 * builds a new BarramentoBeltaroModulo, calls one method and maps any exception to a status and
 * body through ExceptionManager, falling back to 500. The two write actions return a fixed
 * confirmation text, which is sent only after the module call returns without throwing.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Requests.Parcerias;
using MelveLin.DTO.Responses.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using MelveLin.Data.Modulos;

namespace MelveLin.Controllers.Parcerias
{
    public partial class ManutencaoParceirosController
    {
        [HttpGet]
        [Route("Disponiveis/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ParceiroResponse>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ParceiroResponse>> ObterParceiros(int empresa, int revenda)
        {
            try
            {
                // The List is returned directly, and ActionResult<T> wraps it as a 200 response.
                return new BarramentoBeltaroModulo().ObterParceiros(empresa, revenda);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCodes.Status500InternalServerError is the same 500 used as the fallback
                // elsewhere. It applies when the mapped result has no status.
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        [HttpGet]
        [Route("Cadastrados/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VinculoParceiroModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VinculoParceiroModel>> ObterVinculos(int empresa, int revenda)
        {
            try
            {
                // Returns the VinculoParceiroModel records the module finds for this empresa and
                // revenda.
                return new BarramentoBeltaroModulo().ObterVinculos(empresa, revenda);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        [HttpPost]
        [Route("Vincular")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirVinculo(VinculoParceiroModel vinculoParceiro)
        {
            try
            {
                // The link to insert comes whole from the request body and is handed to the module
                // as it is.
                new BarramentoBeltaroModulo().InserirVinculo(vinculoParceiro);
                return Ok("Vínculo inserido com sucesso.");
            }
            catch (Exception ex)
            {

                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// A link is identified by empresa, revenda and parceiro, all three taken from route
        /// segments, so a request missing any of them does not match this route.
        /// </summary>
        [HttpDelete]
        [Route("Remover/{empresa}/{revenda}/{parceiro}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RemoverVinculo(int empresa, int revenda, int parceiro)
        {
            try
            {
                new BarramentoBeltaroModulo().RemoverVinculo(empresa, revenda, parceiro);
                // The same text is returned whenever RemoverVinculo finishes without throwing. The
                // response does not report how many links were affected.
                return Ok("Vínculo removido com sucesso.");
            }
            catch (Exception ex)
            {

                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }
    }
}
