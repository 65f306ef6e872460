/*
 * Offers endpoints for market-value records used in vehicle evaluation: a brand lookup, filtered
 * listing, single-record fetch, create, update, delete, an existence check and a search by brand
 * and model. Most actions delegate to the controller's VeiValorMercadoModulo. The brand lookup
 * instead builds a GerMarcaModulo. Every action catches any exception and lets
 * ExceptionManager.RetornaMensagemDeErro choose the response status and body, defaulting the
 * status to 500. Several reads and the delete use POST, so their filters and identifiers travel in
 * the request body instead of the URL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Veiculos.Modulos;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Atendimento/Avaliacao/ValorDeMercado")]
    [ApiController]
    public class VeiValorMercadoController : ControllerBase
    {
        /// <summary>
        /// A single module per controller instance backs every action except ListaMarcas.
        /// </summary>
        private readonly VeiValorMercadoModulo modulo = new VeiValorMercadoModulo();

        [HttpPost]
        [Route("ObterListaMarcas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ListaMarcas(GerMarcaModulo pFiltro)
        {
            try
            {
                // The request body is bound into a GerMarcaModulo and passed as the filter to
                // SelRegistroMarca on a separate, newly created GerMarcaModulo. The two boolean
                // arguments are both fixed at false for this endpoint.
                SelRegistro lista = new GerMarcaModulo().SelRegistroMarca(pFiltro, false, false);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("ConsultaValorDeMercado")]
        [ProducesResponseType(200, Type = typeof(List<VeiValorMercadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiValorMercadoModel>> ListaRegistrosVeiValorMercado(ConsultaVeiValorMercadoModel model)
        {
            try
            {
                // The whole ConsultaVeiValorMercadoModel body is passed through as the query
                // criteria, along with a null transaction.
                List<VeiValorMercadoModel> lista = this.modulo.ObterListaVeiValorMercado(model, (IDbTransaction)null);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, the response falls back to 500.
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistroValorDeMercado")]
        [ProducesResponseType(200, Type = typeof(VeiValorMercadoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiValorMercadoModel> ObtemRegistroVeiValorMercado(VeiValorMercadoBaseModel Identificador)
        {
            try
            {
                // Fetching one record uses POST, so the identifying fields in
                // VeiValorMercadoBaseModel come from the body rather than route segments.
                VeiValorMercadoModel registro = this.modulo.ObterRegistroVeiValorMercado(Identificador, (IDbTransaction)null);
                return Ok(registro);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistroValorDeMercado")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiValorMercado(VeiValorMercadoModel Registro)
        {
            try
            {
                // The module's string return value becomes the 200 response body unchanged.
                string retorno = this.modulo.CriaRegistroVeiValorMercado(Registro, (IDbTransaction)null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistroValorDeMercado")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiValorMercado(VeiValorMercadoEstruturaUpdateModel Registro)
        {
            try
            {
                // The PUT body is split into the new values and the identifier of the record to
                // replace, which are passed in that order.
                string retorno = this.modulo.AlteraRegistroVeiValorMercado(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, (IDbTransaction)null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("ExcluiRegistroValorDeMercado")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiValorMercado(VeiValorMercadoBaseModel identificadorRegistro)
        {
            try
            {
                // Deletion goes through POST with the identifier in the body. The component and
                // optional-item controllers instead use DELETE with route segments.
                string retorno = this.modulo.ExcluiRegistroVeiValorMercado(identificadorRegistro, (IDbTransaction)null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("ExisteValorMercado")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ExisteValorMercado(BuscaValorMercadoMarcaModeloRequest pFiltro)
        {
            try
            {
                // This call and the one in BuscaValorMercadoMarcaModelo take the same request type
                // and pass no transaction argument. This one returns only a boolean for the
                // filter.
                var retorno = this.modulo.ExisteValorMercado(pFiltro);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The declared 400 response is not returned by this method's own code. It can
                // arise only from the mapped exception result's status code or from
                // [ApiController] model validation.
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("BuscaValorMercadoMarcaModelo")]
        [ProducesResponseType(200, Type = typeof(List<BuscaValorMercadoMarcaModeloResult>))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaValorMercadoMarcaModeloResult>> BuscaValorMercadoMarcaModelo(BuscaValorMercadoMarcaModeloRequest pFiltro)
        {
            try
            {
                // Returns the list of matches for the brand and model filter as 200. Errors follow
                // the same mapping, with 500 when no status code is set.
                var retorno = this.modulo.BuscaValorMercadoMarcaModelo(pFiltro);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
    }
}
