/*
 * Manages standard terms per company and dealership: listing them, changing one, deleting by id, a
 * paged search and a selection-list lookup. Each action passes its input to the single
 * GerTermoPadraoModulo field and returns the result as 200; three of the five calls add null as a
 * last argument. Any exception is mapped by the exception manager to its status and body, using
 * 500 when no status is given.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [Route("Oficina/GerTermoPadrao")]
    [ApiController]
    public class GerTermoPadraoController : ControllerBase
    {
        private const string rota = "Oficina/GerTermoPadrao";
        /// <summary>
        /// Shared by every action in the controller and created with each controller instance.
        /// </summary>
        readonly GerTermoPadraoModulo gerTermoPadraoModulo = new GerTermoPadraoModulo();

        [Route("RetornaListaTermoPadraoAutoshop/{Empresa}/{Revenda}")]
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerTermoPadraoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerTermoPadraoModel>> RetornaListaTermoPadraoAutoshop(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda come from the route and must parse as ints, otherwise
                // [ApiController] returns 400 before this runs.
                return Ok(gerTermoPadraoModulo.RetornaListaTermoPadraoAutoshop(Empresa, Revenda, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("AlterarTermoPadraoAutoshop")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarTermoPadraoAutoshop(GerTermoPadraoModel Registro)
        {
            try
            {
                // Registro has no [FromBody], but as a complex type under [ApiController] it is
                // still read from the request body.
                return Ok(gerTermoPadraoModulo.AlterarTermoPadraoAutoshop(Registro, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("ExcluiTermoPadrao/{Id}")]
        [HttpDelete]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroGerTermoPadrao(int Id)
        {
            try
            {
                // Bound to HTTP DELETE with the Id from the route; the module's returned string is
                // sent back as the 200 body.
                return Ok(gerTermoPadraoModulo.ExcluiRegistroGerTermoPadrao(Id, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("ObterTermoPadraoPaginado")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<GerTermoPadraoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<GerTermoPadraoModel>> ObterTermoPadraoPaginado(SQLPaginacaoRequest<OfiTermoPadraoFiltro, OfiTermoPadraoDadosAdicionais> request)
        {
            try
            {
                // The request pairs a filter type with an additional-data type and is read from
                // the body. Paging is computed by the module, which returns the
                // SQLPaginacaoResultado sent back here.
                return Ok(gerTermoPadraoModulo.ObterTermoPadraoPaginado(request));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("ObterSelRegistroTermoPadrao/{empresa}/{revenda}")]
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> ObterSelRegistroTermoPadrao(int empresa, int revenda)
        {
            try
            {
                // No 412 is declared for this lookup, but the catch still returns whatever status
                // the exception manager assigns.
                return Ok(gerTermoPadraoModulo.ObterSelRegistroTermoPadrao(empresa, revenda));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result has no status code, the response falls back to 500 with
                // res.Value as its body.
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }
    }
}
