/*
 * Exposes HTTP endpoints for ScaCriticaItensPedido records and hands each request straight to the
 * ScaCriticaItensPedidoService held in the modulo field, answering with 200 and whatever that
 * service returns. Reads come in three forms: the full list, a list filtered by Empresa and
 * Revenda, or one record looked up from a key object sent in the request body. Writes create,
 * alter and delete a record. Every action wraps its single service call in the same try/catch, so
 * any exception becomes the ObjectResult built by ExceptionManager. The controller keeps no other
 * state, so the endpoints need no particular call order.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// This prefix is joined to each action route, so GET
    /// Fabrica/Scania/ScaCriticaItensPedido/Lista/1/3 reaches the filtered list with Empresa 1 and
    /// Revenda 3; under [ApiController], input that fails binding is answered with 400 before any
    /// action runs.
    /// </summary>
    [Route("Fabrica/Scania/ScaCriticaItensPedido")]
    [ApiController]
    public class ScaCriticaItensPedidoController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCriticaItensPedido";
        /// <summary>
        /// The initializer runs once per controller instance, and ASP.NET Core creates controllers
        /// per request by default, so each request works with its own service object.
        /// </summary>
        private readonly ScaCriticaItensPedidoService modulo = new ScaCriticaItensPedidoService();

        #region Métodos de Busca

        /// <summary>
        /// Método que retorna uma lista com todos os registros do cadastro ScaCriticaItensPedido.
        /// <returns>List<ScaCriticaItensPedidoModel></returns>
        /// </summary>
        [HttpGet]
        [Route("Lista/")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaItensPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaItensPedidoModel>> ListaRegistrosScaCriticaItensPedido()
        {
            try
            {

                // An empty list from the service still goes out as 200; this action has no
                // separate not-found branch.
                return Ok(modulo.ObterListaScaCriticaItensPedido());

            }
            catch (Exception ex)
            {
                // The catch takes every exception type, so the status code and body of the failure
                // response come entirely from the ObjectResult that ExceptionManager returns.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When that result carries a status code, such as 412, it is kept; when its
                // StatusCode is null, the response falls back to 500, with retorno.Value as the
                // body either way.
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Método que retorna a lista de ScaCriticaItensPedido de acordo com o identificador passado.
        /// <returns>List<ScaCriticaItensPedidoModel></returns>
        /// </summary>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaItensPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaItensPedidoModel>> ListaRegistrosScaCriticaItensPedido(int Empresa, int Revenda)
        {
            try
            {

                // This overload is told apart from the parameterless one only by its route; a
                // non-numeric segment such as Lista/abc/3 fails int binding and never reaches the
                // service.
                return Ok(modulo.ObterListaScaCriticaItensPedido(Empresa, Revenda));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que obtém o registro ScaCriticaItensPedido da API de acordo com o registro passado.
        /// <returns>ScaCriticaItensPedidoModel</returns>
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCriticaItensPedidoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCriticaItensPedidoModel> ObtemRegistroScaCriticaItensPedido([FromBody] ScaCriticaItensPedidoBaseModel Identificador)
        {
            try
            {

                // The record key travels as a ScaCriticaItensPedidoBaseModel in the JSON body,
                // which is why this read is a POST; the service result is returned unchanged.
                return Ok(modulo.ObterRegistroScaCriticaItensPedido(Identificador));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        #endregion

        #region EndPoints Mutacionais
        /// <summary>
        /// Método que cria um registro ScaCriticaItensPedido.
        /// <returns>Mensagem de sucesso</returns>
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCriticaItensPedido([FromBody] ScaCriticaItensPedidoModel Registro)
        {
            try
            {

                // The full model from the body goes to the service, and the string message it
                // returns becomes the 200 body.
                return Ok(modulo.CriaRegistroScaCriticaItensPedido(Registro));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que altera um registro ScaCriticaItensPedido.
        /// <returns>Mensagem de sucesso/erro</returns>
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCriticaItensPedido([FromBody] ScaCriticaItensPedidoEstruturaUpdateModel Registro)
        {
            try
            {

                // The update body wraps two parts: the new field values and the key of the record
                // to change; they are passed in that order, new data first and key second.
                return Ok(modulo.AlteraRegistroScaCriticaItensPedido(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que exclui um registro ScaCriticaItensPedido.
        /// <returns>Mensagem de sucesso/erro</returns>
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{ScaPedido}/{ItemEstoque}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCriticaItensPedido(int Empresa, 
int Revenda, 
int ScaPedido, 
int ItemEstoque)
        {
            try
            {

                // The four route segments form the record key in the order Empresa, Revenda,
                // ScaPedido, ItemEstoque; for example DELETE .../ExcluiRegistro/1/3/500/42 passes
                // 1, 3, 500 and 42.
                return Ok(modulo.ExcluiRegistroScaCriticaItensPedido(Empresa, Revenda, ScaPedido, ItemEstoque));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }
        #endregion
    }
}
