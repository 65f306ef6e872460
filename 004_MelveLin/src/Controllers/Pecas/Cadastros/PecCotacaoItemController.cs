/*
 * Exposes HTTP endpoints that list, read, create, alter and delete PecCotacaoItem records, each
 * one forwarding to a single PecCotacaoItemModulo call. Lists and deletes take their keys from the
 * URL path, while read, create and alter take a JSON body. Any exception is converted by
 * ExceptionManager.RetornaMensagemDeErro and answered with the status code it reports, or 500 when
 * that code is null. Apart from the module field the actions share no state, so they can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas.Cotacao;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/PecCotacaoItem")]
    [ApiController]
    public class PecCotacaoItemController : ControllerBase
    {
        /// <summary>
        /// By default the framework creates one controller per request, so this module instance
        /// lives only for a single request.
        /// </summary>
        private readonly PecCotacaoItemModulo modulo = new();

        #region Métodos da Class

        #region General
        #region Public

        /// <summary>
        /// All three keys are required path segments. A missing segment fails to match the route,
        /// and a non-integer value is rejected with 400 by [ApiController] before this method runs.
        /// </summary>
        [HttpGet("Lista/{Empresa}/{Revenda}/{Cotacao}")]
        [ProducesResponseType(typeof(List<PecCotacaoItemListaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecCotacaoItemListaModel>> ListaRegistrosPecCotacaoItem(int Empresa, int Revenda, int Cotacao)
        {
            try
            {

                return Ok(modulo.ObterListaPecCotacaoItem(Empresa, Revenda, Cotacao));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// The identifier is a complex type, so [ApiController] reads it from the request body.
        /// That is why a single-record read is exposed as POST here.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(typeof(PecCotacaoItemModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<PecCotacaoItemModel> ObtemRegistroPecCotacaoItem(PecCotacaoItemBaseModel Identificador)
        {
            try
            {

                return Ok(modulo.ObterRegistroPecCotacaoItem(Identificador));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the converted result has no status code, GetValueOrDefault substitutes 500.
                // A result reporting 412, for instance, is returned as 412 with Value as its body.
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroPecCotacaoItem(PecCotacaoItemModel Registro)
        {
            try
            {

                return Ok(modulo.CriaRegistroPecCotacaoItem(Registro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroPecCotacaoItem(PecCotacaoItemEstruturaUpdateModel Registro)
        {
            try
            {

                // NovosDadosRegistro and IdentificadorRegistro are unpacked from the wrapper and
                // passed in that order, keeping the key apart from the replacement values.
                return Ok(modulo.AlteraRegistroPecCotacaoItem(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// ItemEstoque is the fourth path key, narrowing the deletion to one stock item within the
        /// Cotacao identified by Empresa and Revenda.
        /// </summary>
        [HttpDelete("ExcluiRegistroPecCotacaoItem/{Empresa}/{Revenda}/{Cotacao}/{ItemEstoque}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroPecCotacaoItem(int Empresa, int Revenda, int Cotacao, int ItemEstoque)
        {
            try
            {

                return Ok(modulo.ExcluiRegistroPecCotacaoItem(Empresa, Revenda, Cotacao, ItemEstoque));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        #endregion Public

        #region Private
        #endregion Private
        #endregion General

        #endregion Métodos da Class
    }
}
