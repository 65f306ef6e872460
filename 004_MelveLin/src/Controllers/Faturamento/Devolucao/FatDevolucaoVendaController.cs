/*
 * An ASP.NET Core API controller that exposes HTTP endpoints for FatDevolucaoVenda records and
 * hands each call to a FatDevolucaoVendaModulo instance. Each action calls one method of the
 * module, passing its route or body arguments unchanged, and wraps the result in a 200 response.
 * Any exception is passed to ExceptionManager.RetornaMensagemDeErro, which supplies the status
 * code and body. When that status code is null, the action falls back to 500.
 */
using MelveLin.Application.Faturamento.Devolucao;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Devolucao {
    [Route("Faturamento/FatDevolucaoVenda")]
    [ApiController]
    public class FatDevolucaoVendaController : ControllerBase {

        #region Propriedades

        private const string rota = "Faturamento/FatDevolucaoVenda";

        /// <summary>
        /// A new module is built with each controller instance. ASP.NET Core creates a controller
        /// per request by default, so no module state carries over between requests.
        /// </summary>
        private readonly FatDevolucaoVendaModulo modulo = new FatDevolucaoVendaModulo();

        #endregion Propriedades

        #region Get

        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<FatDevolucaoVendaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatDevolucaoVendaModel>> ListaRegistrosFatDevolucaoVenda() {
            try {
                return Ok(modulo.ObterListaFatDevolucaoVenda());
            }
            catch (Exception ex) {
                // Catching the base Exception sends every failure through the same mapping. The
                // 412 and 500 responses declared above can only come from here.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // For example, a result with StatusCode 412 is returned as 412 with its Value as
                // the body. A result with a null StatusCode becomes 500.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// All four route segments are required. The tipo segment must be exactly one character to
        /// bind to char. Otherwise model binding fails, and [ApiController] answers 400 before the
        /// action runs.
        /// </summary>
        [HttpGet]
        [Route("ObterRegistroPorTipo/{empresa}/{revenda}/{tipo}/{tipoTransacaoNF}")]
        [ProducesResponseType(200, Type = typeof(FatDevolucaoVendaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatDevolucaoVendaModel> ObterRegistroPorTipo(int empresa, int revenda, char tipo, string tipoTransacaoNF) {
            try {
                return Ok(modulo.ObterRegistroPorTipo(empresa, revenda, tipo, tipoTransacaoNF));
            }
            catch (Exception ex) {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Same as ObterRegistroPorTipo without the tipoTransacaoNF segment. The list is returned
        /// whole, with no paging.
        /// </summary>
        [HttpGet]
        [Route("ObterListaRegistroPorTipo/{empresa}/{revenda}/{tipo}")]
        [ProducesResponseType(200, Type = typeof(List<FatDevolucaoVendaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatDevolucaoVendaModel>> ObterListaRegistroPorTipo(int empresa, int revenda, char tipo) {
            try {
                return Ok(modulo.ObterListaRegistroPorTipo(empresa, revenda, tipo));
            }
            catch (Exception ex) {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion Get

        #region Post        

        /// <summary>
        /// This lookup uses POST so that a FatDevolucaoVendaBaseModel can be sent as the
        /// identifying body.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(FatDevolucaoVendaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatDevolucaoVendaModel> ObtemRegistroFatDevolucaoVenda([FromBody] FatDevolucaoVendaBaseModel Identificador) {
            try {
                return Ok(modulo.ObterRegistroFatDevolucaoVenda(Identificador));
            }
            catch (Exception ex) {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) has the same effect as the ?? 500 used by the other
                // actions.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// ManterRegistro, CriaRegistro and AlteraRegistro all take the same FatDevolucaoVendaModel
        /// body. Which one a client calls picks the module method, and the string that method
        /// returns becomes the 200 body.
        /// </summary>
        [HttpPost]
        [Route("ManterRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ManterRegistro([FromBody] FatDevolucaoVendaModel Registro) {
            try {
                return Ok(modulo.ManterRegistro(Registro));
            }
            catch (Exception ex) {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFatDevolucaoVenda([FromBody] FatDevolucaoVendaModel Registro) {
            try {
                return Ok(modulo.CriaRegistroFatDevolucaoVenda(Registro));
            }
            catch (Exception ex) {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion Post

        #region Put

        /// <summary>
        /// This is the only PUT route. The record to change is identified only by the contents of
        /// the body, since the route carries no id.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFatDevolucaoVenda([FromBody] FatDevolucaoVendaModel Registro) {
            try {
                return Ok(modulo.AlteraRegistroFatDevolucaoVenda(Registro));
            }
            catch (Exception ex) {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion Put

        #region Delete

        /// <summary>
        /// Id is bound from the route. A value that isn't an integer fails binding and gets an
        /// automatic 400. The module is never called for such a value.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFatDevolucaoVenda(int Id) {
            try {
                return Ok(modulo.ExcluiRegistroFatDevolucaoVenda(Id));
            }
            catch (Exception ex) {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion Delete

    }
}
