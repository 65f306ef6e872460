/*
 * Exposes HTTP endpoints under Gerencial/GerMetaCustoDepOri to list, page, fetch, create, update
 * and delete GerMetaCustoDepOri records, plus a paged FinOrigem lookup. Each action hands its
 * bound input to the GerMetaCustoDepOriModulo created with the controller and returns the result
 * with Ok. The lookup uses a new FinOrigemModulo instead. Exceptions from those calls go through
 * ExceptionManager.RetornaMensagemDeErro. Its status code, or 500 when none is set, and its value
 * form the error response.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MelveLin.ExceptionManager;
using MelveLin.Application.Gerencial;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Model;
using MelveLin.Faturamento.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Financeiro.Modulo;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Controllers.AutoShop.Gerencial
{
    [ApiController]
    [Route("Gerencial/GerMetaCustoDepOri")]
    public class GerMetaCustoDepOriController : ControllerBase
    {

        /// <summary>
        /// Instantiated directly rather than injected; every action except the FinOrigem lookup
        /// uses it.
        /// </summary>
        private readonly GerMetaCustoDepOriModulo modulo = new GerMetaCustoDepOriModulo();

        private const string rota = "Gerencial/GerMetaCustoDepOri";

        /// <summary>
        /// Retorna a lista de GerMetaCustoDepOri a partir dos parametros preenchidos na Request
        /// </summary>
        [HttpGet("Lista")]
        [ProducesResponseType(typeof(List<GerMetaCustoDepOriModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<List<GerMetaCustoDepOriModel>> ListaRegistrosGerMetaCustoDepOri([FromQuery] GerMetaCustoDepOriRequest request)
        {
            // Lista here is a GET, and FromQuery binds the request fields from the query string,
            // unlike the POST body that ListaPaginada reads. Its declared 200 type is the model
            // list rather than a separate result type.
            try
            {
                return Ok(modulo.ObterListaGerMetaCustoDepOri(request));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // GetValueOrDefault(500) turns any error without a status code into a 500, which
                // matches the BeltaroExceptionModel declaration.
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Retorna a lista paginada de GerMetaCustoDepOri a partir dos parametros preenchidos na Request
        /// </summary>
        [HttpPost("ListaPaginada")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<GerMetaCustoDepOriResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<SQLPaginacaoResultado<GerMetaCustoDepOriResult>> ListaPaginadaRegistrosGerMetaCustoDepOri(SQLPaginacaoRequest<GerMetaCustoDepOriFiltro, GerMetaCustoDepOriRequest> request)
        {
            try
            {
                // Filter and extra data travel together in SQLPaginacaoRequest; the module returns
                // the page wrapped in SQLPaginacaoResultado of GerMetaCustoDepOriResult.
                return Ok(modulo.ObterListaPaginadaGerMetaCustoDepOri(request));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Retorna registro de GerMetaCustoDepOri a partir dos parametros preenchidos no Model
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(typeof(GerMetaCustoDepOriModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<GerMetaCustoDepOriModel> ObtemRegistroGerMetaCustoDepOri(GerMetaCustoDepOriBaseModel Identificador)
        {
            try
            {
                // Identificador is a base model read from the body, and the module resolves it
                // into a full GerMetaCustoDepOriModel. Every success goes through Ok, so a 412 can
                // only come from the status the error helper assigns.
                return Ok(modulo.ObterRegistroGerMetaCustoDepOri(Identificador));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Cria um registro de 'GerMetaCustoDepOri'
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<string> CriaRegistroGerMetaCustoDepOri(GerMetaCustoDepOriModel Registro)
        {

            try
            {
                // Creation takes the full GerMetaCustoDepOriModel and returns the module's string,
                // whereas the GerMetaCustoDep controller returns a model object here.
                return Ok(modulo.CriaRegistroGerMetaCustoDepOri(Registro));

            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Altera um registro de 'GerMetaCustoDepOri'
        /// </summary>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<string> AlteraRegistroGerMetaCustoDepOri(GerMetaCustoDepOriEstruturaUpdateModel Registro)
        {

            try
            {
                // NovosDadosRegistro supplies the new values and IdentificadorRegistro picks the
                // record; the module receives them as two arguments in that order.
                return Ok(modulo.AlteraRegistroGerMetaCustoDepOri(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));

            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de 'GerMetaCustoDepOri'
        /// </summary>
        [HttpDelete("ExcluiRegistro/{Id}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<string> ExcluiRegistroGerMetaCustoDepOri(long Id)
        {
            try
            {
                // A non-numeric Id segment fails route binding, and ApiController answers with a
                // 400 before the module is called.
                return Ok(modulo.ExcluiRegistroGerMetaCustoDepOri(Id));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Dado os filtros retorna registos paginados de 'FinOrigem'
        /// </summary>
        [HttpPost("SelRegistroFinOrigemPaginado")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<SelRegistroFinOrigemResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<SelRegistroFinOrigemResult>> SelRegistroFinOrigemPaginado(SQLPaginacaoRequest<SelRegistroFinOrigemFiltro, SQLPaginacaoDadosAdicionaisModel> request)
        {
            try
            {
                // A new FinOrigemModulo is built on each call rather than kept in a field, so this
                // controller holds nothing between lookups.
                return Ok(new FinOrigemModulo().SelRegistroFinOrigemPaginado(request));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }
    }
}
