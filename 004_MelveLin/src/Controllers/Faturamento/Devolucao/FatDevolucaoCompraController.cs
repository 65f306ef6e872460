/*
 * Serves list, lookup, create, update, keep and delete endpoints for purchase-return records.
 * Every action calls one FatDevolucaoCompraModulo method, passing null as its last argument, and
 * wraps the result in Ok. Any exception goes to ExceptionManager.RetornaMensagemDeErro, which
 * supplies both the status code and the body. The class derives straight from ControllerBase. Each
 * action gets its verb from AcceptVerbs and its path from Route, both relative to the class route.
 */
using MelveLin.Application.Faturamento.Devolucao;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Devolucao
{
    [Route("Faturamento/FatDevolucaoCompra")]
    [ApiController]
    public class FatDevolucaoCompraController : ControllerBase
    {
        /// <summary>
        /// Holds the same path as the class-level route attribute.
        /// </summary>
        private const string rota = "Faturamento/FatDevolucaoCompra";
        /// <summary>
        /// The module is created once per controller instance and shared by all actions of that
        /// request.
        /// </summary>
        private readonly FatDevolucaoCompraModulo modulo = new FatDevolucaoCompraModulo();

        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<FatDevolucaoCompraModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<FatDevolucaoCompraModel>> ListaRegistrosFatDevolucaoCompra()
        {
            try
            {
                // The client sends no filter here, so the module receives null and decides what
                // the list contains.
                return Ok(modulo.ObterListaFatDevolucaoCompra(null));
            }
            catch (Exception ex)
            {
                // The catch receives every exception type, so the mapper alone decides the status
                // for each failure.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A mapped StatusCode such as 412 is returned as is with Value as the body. A null
                // StatusCode falls back to 500.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// All four route segments are required. Because tipo is a char, a segment longer than one
        /// character fails model binding, and [ApiController] then answers 400 before the action
        /// body runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterRegistroPorTipo/{empresa}/{revenda}/{tipo}/{tipoTransacaoNF}")]
        [ProducesResponseType(typeof(FatDevolucaoCompraModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FatDevolucaoCompraModel> ObterRegistroPorTipo(int empresa, int revenda, char tipo, string tipoTransacaoNF)
        {
            try
            {
                return Ok(modulo.ObterRegistroPorTipo(empresa, revenda, tipo,tipoTransacaoNF, null));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This works like the single-record route but without tipoTransacaoNF, so the module
        /// returns every match as a list.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaRegistroPorTipo/{empresa}/{revenda}/{tipo}")]
        [ProducesResponseType(typeof(List<FatDevolucaoCompraModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<FatDevolucaoCompraModel>> ObterListaRegistroPorTipo(int empresa, int revenda, char tipo)
        {
            try
            {
                return Ok(modulo.ObterListaRegistroPorTipo(empresa, revenda, tipo, null));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// A read that uses POST, because the key arrives as a FatDevolucaoCompraBaseModel in the
        /// request body and not in the route.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(FatDevolucaoCompraModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FatDevolucaoCompraModel> ObtemRegistroFatDevolucaoCompra(FatDevolucaoCompraBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroFatDevolucaoCompra(Identificador, null));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// This takes the same model as the create and update actions. The module decides how the
        /// record is stored.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ManterRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ManterRegistro(FatDevolucaoCompraModel Registro)
        {
            try
            {
                return Ok(modulo.ManterRegistro(Registro, null));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroFatDevolucaoCompra(FatDevolucaoCompraModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroFatDevolucaoCompra(Registro, null));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The full model arrives in the body for this update, and the module's string result is
        /// returned as the 200 body.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroFatDevolucaoCompra(FatDevolucaoCompraModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroFatDevolucaoCompra(Registro, null));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Id binds from the route as an int. A non-numeric segment produces an automatic 400 and
        /// never reaches the try block.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Id}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroFatDevolucaoCompra(int Id)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroFatDevolucaoCompra(Id, null));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
