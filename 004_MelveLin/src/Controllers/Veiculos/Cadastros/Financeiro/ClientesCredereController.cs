/*
 * Exposes HTTP routes under Veiculos/Cadastros/Financeiro/Credere that create, read, change and
 * remove Credere name/id records by handing the request data to a fresh IntegracaoCredereModulo.
 * Each handler follows the same shape: it calls the module, returns 200 with a fixed message or
 * the fetched model, and on any exception logs it through the shared UteisCredereModulo and
 * converts it into an HTTP status and body. No request state is kept between calls.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    [Route("Veiculos/Cadastros/Financeiro/Credere")]
    [ApiController]
    public partial class ClientesCredereController : ControllerBase
    {
        IntegracaoCredereModulo modulo = new IntegracaoCredereModulo();
        /// <summary>
        /// Shared by every handler's catch block for logging, so it must stay initialised before
        /// any request reaches the class.
        /// </summary>
        private UteisCredereModulo uteisCredereModulo = new UteisCredereModulo();

        #region Clientes
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("PostNomeIdCredere")]
        public ActionResult PostNomeIdCredere(IdNomeCredereModel dados)
        {
            // Any exception from the module call is caught here, so callers never see an unhandled
            // error.
            try
            {
                var c = new IntegracaoCredereModulo();
                c.PostNomeIdCredere(dados);
                return Ok($"{"Lead Credere"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                // The log text names the route and method and is tagged with the Credere
                // integration type, so entries can be traced to this endpoint.
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PostNomeIdCredere] Método [PostNomeIdCredere].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Uses the status code chosen by ExceptionManager, falling back to 500 when it
                // gives none; for example, an exception it maps to 412 returns 412 with its
                // message, while one with no code returns 500.
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(IdNomeCredereModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("GetNomeIdCredere")]
        public ActionResult<IdNomeCredereModel> GetNomeIdCredere(int Financeira)
        {
            try
            {
                var c = new IntegracaoCredereModulo();
                // Whatever the module returns for the given Financeira id is wrapped in a 200
                // response, including null if it finds nothing.
                return Ok(c.GetNomeIdCredere(Financeira));
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetNomeIdCredere] Método [GetNomeIdCredere].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("PutNomeIdCredere")]
        public ActionResult PutNomeIdCredere(IdNomeCredereModel dados)
        {
            try
            {
                var c = new IntegracaoCredereModulo();
                // The incoming model goes to the module's PostNomeIdCredere call; only the success
                // message differs from the POST route.
                c.PostNomeIdCredere(dados);
                return Ok($"{"Lead Credere"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PutNomeIdCredere] Método [PostNomeIdCredere].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("DeletNomeIdCredere")]
        public ActionResult DeletNomeIdCredere(IdNomeCredereModel dados)
        {
            try
            {
                var c = new IntegracaoCredereModulo();
                // The record to remove is identified by the model sent in the request body, not by
                // a route or query value.
                c.DeleteNomeIdCredere(dados);
                return Ok($"{"Lead Credere"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                // Logged with the same integration type as the other routes, so only the URL and
                // method text in the message tell delete failures apart.
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/DeletNomeIdCredere] Método [DeleteNomeIdCredere].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        #endregion


    }
}
