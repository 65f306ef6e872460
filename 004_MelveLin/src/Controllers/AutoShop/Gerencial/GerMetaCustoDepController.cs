/*
 * Exposes HTTP endpoints under the Gerencial/GerMetaCustoDep route that list, page, fetch, create,
 * duplicate, update and delete GerMetaCustoDep records, plus one paged department lookup. Each
 * action passes its bound request to a GerMetaCustoDepModulo held by the controller and returns
 * the result with Ok. The department lookup uses a fresh GerDepartamentoModulo instead. No action
 * validates or reshapes data itself; that work is left to the module calls. Any exception from
 * those calls goes through ExceptionManager.RetornaMensagemDeErro, so every error response gets
 * its status and body from that one helper.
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
    [Route("Gerencial/GerMetaCustoDep")]
    public class GerMetaCustoDepController : ControllerBase
    {

        /// <summary>
        /// Created directly rather than injected, so it cannot be replaced through the service
        /// container; every action except the department lookup uses it.
        /// </summary>
        private readonly GerMetaCustoDepModulo modulo = new GerMetaCustoDepModulo();

        private const string rota = "Gerencial/GerMetaCustoDep";

        /// <summary>
        /// Retorna a lista de GerMetaCustoDep a partir dos parametros preenchidos na Request
        /// </summary>
        [HttpPost("Lista")]
        [ProducesResponseType(typeof(List<GerMetaCustoDepResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<List<GerMetaCustoDepResult>> ListaRegistrosGerMetaCustoDep(GerMetaCustoDepRequest request)
        {
            // The try covers only the module call, so a request body that fails to bind never
            // reaches this catch; ApiController answers such a request with an automatic 400
            // instead.
            try
            {
                // Lista is a POST, so the filter request arrives in the JSON body; the module's
                // list is returned as is, and an empty list still gives 200.
                return Ok(modulo.ObterListaGerMetaCustoDep(request));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro returns an object whose Value becomes the response body
                // and whose nullable StatusCode picks the status; every action here ends with this
                // same pattern.
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the error result carries no status code, 500 is used, which matches the
                // declared BeltaroExceptionModel response.
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Retorna a lista paginada de GerMetaCustoDep a partir dos parametros preenchidos na Request
        /// </summary>
        [HttpPost("ListaPaginada")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<GerMetaCustoDepResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<SQLPaginacaoResultado<GerMetaCustoDepResult>> ListaPagiandaRegistrosGerMetaCustoDep(SQLPaginacaoRequest<GerMetaCustoDepFiltro, GerMetaCustoDepRequest> request)
        {
            try
            {
                // The request pairs a GerMetaCustoDepFiltro with a GerMetaCustoDepRequest as extra
                // data; the module does the filtering and paging and returns the page inside
                // SQLPaginacaoResultado.
                return Ok(modulo.ObterListaPaginadaGerMetaCustoDep(request));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Retorna registro de GerMetaCustoDep a partir dos parametros preenchidos no Model
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(typeof(GerMetaCustoDepModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<GerMetaCustoDepModel> ObtemRegistroGerMetaCustoDep(GerMetaCustoDepBaseModel Identificador)
        {
            try
            {
                // Every success goes through Ok, so the 412 declared above can only come from the
                // catch, when the error helper assigns that status.
                return Ok(modulo.ObterRegistroGerMetaCustoDep(Identificador));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Cria um registro de 'GerMetaCustoDep'
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(typeof(GerMetaCustoDepModelRequest), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<GerMetaCustoDepModelRequest> CriaRegistroGerMetaCustoDep(GerMetaCustoDepModelRequest Registro)
        {

            try
            {
                // Unlike the other write actions, this one returns a GerMetaCustoDepModelRequest,
                // so the caller gets a model object back rather than a message string.
                return Ok(modulo.CriaRegistroGerMetaCustoDep(Registro));

            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Duplica um registro de 'GerMetaCustoDep'
        /// </summary>
        [HttpPost("DuplicarRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DuplicarRegistroGerMetaCustoDep(DuplicarGerMetaCustoDepRequest Registro)
        {
            try
            {
                // Only the DuplicarGerMetaCustoDepRequest is passed on; the module decides which
                // record is copied and what string comes back.
                return Ok(modulo.DuplicarRegistroGerMetaCustoDep(Registro));

            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Altera um registro de 'GerMetaCustoDep'
        /// </summary>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<string> AlteraRegistroGerMetaCustoDep(GerMetaCustoDepEstruturaUpdateModel Registro)
        {

            try
            {
                // The update payload is split here: NovosDadosRegistro carries the new values and
                // IdentificadorRegistro picks the record, and the module receives them as two
                // arguments in that order.
                return Ok(modulo.AlteraRegistroGerMetaCustoDep(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));

            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de 'GerMetaCustoDep'
        /// </summary>
        [HttpDelete("ExcluiRegistro/{Id}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<string> ExcluiRegistroGerMetaCustoDep(long Id)
        {
            try
            {
                // Id is bound from the route segment as a long, so a non-numeric segment fails
                // binding and gets a 400 before this line runs.
                return Ok(modulo.ExcluiRegistroGerMetaCustoDep(Id));
            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }

        /// <summary>
        /// Serves a paged department lookup from this controller's route. The extra data slot uses
        /// the generic SQLPaginacaoDadosAdicionaisModel rather than a GerMetaCustoDep type.
        /// </summary>
        [HttpPost("SelRegistroGerDepartamentoPaginado")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<GerDepartamentoModelPaginado>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<SQLPaginacaoResultado<GerDepartamentoModelPaginado>> SelRegistroGerDepartamentoPaginado(SQLPaginacaoRequest<GerDepartamentoFiltro, SQLPaginacaoDadosAdicionaisModel> request)
        {
            try
            {
                // A new GerDepartamentoModulo is built on each call instead of being kept in a
                // field like the main module.
                var dep = new GerDepartamentoModulo();
                return Ok(dep.SelRegistroDepartamentoPaginado(request));

            }
            catch (Exception e)
            {
                var Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(Erro.StatusCode.GetValueOrDefault(500), Erro.Value);
            }
        }
    }
}
