/*
 * Serves HTTP endpoints under FinContaStoneSolicitada for requested account records identified by
 * SignUpId. Every action hands its input to one FinContaStoneSolicitadaModulo method and returns
 * that result with status 200. It also offers a fixed status list and a GerRevenda selection. Any
 * exception is converted through ExceptionManager.RetornaMensagemDeErro, falling back to 500 when
 * no status code is set.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using MelveLin.Filters;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    /// <summary>
    /// The route has no api/ prefix, so paths begin with FinContaStoneSolicitada/ rather than
    /// following the api/ pattern of FinContaStoneController.
    /// </summary>
    [Route("[controller]")]
    [ApiController]
    public class FinContaStoneSolicitadaController : ControllerBase
    {
        private readonly FinContaStoneSolicitadaModulo _modulo = new FinContaStoneSolicitadaModulo();

        /// <summary>
        /// Searching uses POST so that the FinContaStoneSolicitadaFiltro arrives in the request
        /// body.
        /// </summary>
        [HttpPost]
        [Route("BuscaConta")]
        [ProducesResponseType(200, Type = typeof(List<FinContaStoneSolicitadaModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaSolicitacoes(FinContaStoneSolicitadaFiltro filtro)
        {
            try
            {
                return Ok(_modulo.GetSolicitacoes(filtro));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        [HttpPost]
        [Route("InsereConta")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InsereConta(FinContaStoneSolicitadaModel model)
        {
            try
            {
                // The value returned by InsereContaSolicitada is sent back unchanged as the
                // response body.
                return Ok(_modulo.InsereContaSolicitada(model));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        [HttpPut]
        [Route("AtualizaConta/{SignUpId}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizaConta(string SignUpId, FinContaStoneSolicitadaModel Conta)
        {
            try
            {
                // SignUpId from the route selects the record; the body carries the new values.
                return Ok(_modulo.AtualizaConta(SignUpId, Conta));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiConta/{SignUpId}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluiConta(string SignUpId)
        {
            try
            {
                // RemoveConta's return value is sent back as is, whether or not a record matched
                // SignUpId.
                return Ok(_modulo.RemoveConta(SignUpId));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        [HttpGet]
        [Route("SelRegistroStatus")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixaStringCodigoModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixaStringCodigoModel> SelRegistroStatus()
        {
            try
            {
                // Takes no parameters; the list comes entirely from SelRegistroStatus.
                return Ok(_modulo.SelRegistroStatus());
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        [HttpGet]
        [Route("SelRegistroGerRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GetCnpjNomeFantasiaEmpresa(GerRevendaModulo pFiltro)
        {
            try
            {
                // A fresh GerRevendaModulo is built from the bound object's Empresa and Revenda
                // and passed to its own SelRegistroGerRevenda, so only those two values of the
                // incoming object reach the lookup.
                var modulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
                return Ok(modulo.SelRegistroGerRevenda(modulo));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }
    }
}
