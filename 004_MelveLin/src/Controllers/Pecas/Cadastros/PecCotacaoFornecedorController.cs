/*
 * Exposes HTTP endpoints that list, read, create, alter and delete PecCotacaoFornecedor records.
 * Each action passes its route or body arguments straight to a single PecCotacaoFornecedorModulo
 * call and wraps the result in a 200 response. Every action catches any exception and converts it
 * with ExceptionManager.RetornaMensagemDeErro, replying with the status code that helper reports,
 * or 500 when it reports none. The actions share no state other than the module field, and they
 * need no particular call order.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas.Cotacao;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/PecCotacaoFornecedor")]
    [ApiController]
    public class PecCotacaoFornecedorController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core builds a new controller for each request by default, so every request works
        /// with a freshly constructed module and this field carries nothing from one request to the
        /// next.
        /// </summary>
        private readonly PecCotacaoFornecedorModulo modulo = new();

        #region Métodos da Class

        #region General
        #region Public

        /// <summary>
        /// Empresa, Revenda and Cotacao are bound from the URL path. A segment that is not an
        /// integer fails model binding, and [ApiController] then answers 400 before this method
        /// runs.
        /// </summary>
        [HttpGet("Lista/{Empresa}/{Revenda}/{Cotacao}")]
        [ProducesResponseType(typeof(List<PecCotacaoFornecedorListaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecCotacaoFornecedorListaModel>> ListaRegistrosPecCotacaoFornecedor(int Empresa, int Revenda, int Cotacao)
        {
            try
            {

                return Ok(modulo.ObterListaPecCotacaoFornecedor(Empresa, Revenda, Cotacao));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable here, and GetValueOrDefault(500) falls back to 500 only
                // when it is null. A result that carries 412, for example, goes out as 412 with
                // Value as the body.
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// Under [ApiController] this complex identifier parameter is bound from the JSON request
        /// body, so callers send the key fields in a POST body rather than in the URL.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(typeof(PecCotacaoFornecedorModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<PecCotacaoFornecedorListaModel> ObtemRegistroPecCotacaoFornecedor(PecCotacaoFornecedorBaseModel Identificador)
        {
            try
            {

                return Ok(modulo.ObterRegistroPecCotacaoFornecedor(Identificador));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// The ProducesResponseType attributes only describe responses for API documentation. At
        /// runtime, whatever string the module returns is sent unchanged as the 200 body.
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroPecCotacaoFornecedor(PecCotacaoFornecedorModel Registro)
        {
            try
            {

                return Ok(modulo.CriaRegistroPecCotacaoFornecedor(Registro));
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
        public ActionResult<string> AlteraRegistroPecCotacaoFornecedor(PecCotacaoFornecedorEstruturaUpdateModel Registro)
        {
            try
            {

                // The wrapper is split into the new field values and the record identifier, passed
                // in that order, so the module receives the key separately from the data to store.
                return Ok(modulo.AlteraRegistroPecCotacaoFornecedor(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// Deletion adds Fornecedor as a fourth path key on top of the list keys, so it targets one
        /// supplier row within a Cotacao. The action segment repeats the method name.
        /// </summary>
        [HttpDelete("ExcluiRegistroPecCotacaoFornecedor/{Empresa}/{Revenda}/{Cotacao}/{Fornecedor}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroPecCotacaoFornecedor(int Empresa, int Revenda, int Cotacao, int Fornecedor)
        {
            try
            {

                return Ok(modulo.ExcluiRegistroPecCotacaoFornecedor(Empresa, Revenda, Cotacao, Fornecedor));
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
