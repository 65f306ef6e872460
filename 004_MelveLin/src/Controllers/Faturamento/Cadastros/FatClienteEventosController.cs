/*
 * Exposes HTTP endpoints for reading, creating, changing and deleting a client's event records,
 * and for listing the available event types. Each action hands its route or body values to a
 * module object and wraps the result in a 200 response. Any exception is converted by
 * ExceptionManager into a status code and payload, so callers get either data or a confirmation
 * text, or an error model.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// The class route is prefixed to every action route, so the list endpoint is reached at
    /// Faturamento/Cadastros/ListaEventosCliente/ObterEventosCliente/{cliente}.
    /// </summary>
    [Route("Faturamento/Cadastros/ListaEventosCliente")]
    [ApiController]
    public class FatClienteEventosController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core builds a controller per request by default, so this module is created anew
        /// for each call and holds no state between requests.
        /// </summary>
        readonly FatClienteEventosModulo modulo = new FatClienteEventosModulo();

        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoEventos")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoEventos(SelRegistroEventos pFiltro)
        {
            try
            {
                // Event types come from a separate module built here rather than from the field,
                // called with the fixed arguments 2 and false; the filter arrives in the POST body
                // because [ApiController] binds complex parameters from the body.
                return Ok(new CacListaEventosModulo().SelRegistroEmpresaEventos(pFiltro, 2, false));
            }
            catch (System.Exception ex)
            {
                // The helper maps the exception to an optional status code and a value; when it
                // gives no code the response falls back to 500.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? StatusCodes.Status500InternalServerError, error.Value); ;
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterEventosCliente/{cliente}")]
        [ProducesResponseType(typeof(List<FatClienteEventosModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<FatClienteEventosModel>> ObterEventos(int cliente)
        {
            try
            {
                // Whatever list the module returns, including an empty one, is sent back with
                // status 200.
                return Ok(modulo.ObterEventosCliente(cliente));
            }
            catch (System.Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? StatusCodes.Status500InternalServerError, error.Value); ;
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaEventoCliente")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaEventoCliente(FatClienteEventosModel registro)
        {
            try
            {
                // The confirmation text is only reached if the module call returns without
                // throwing.
                modulo.CriaEventoCliente(registro);

                return Ok($"{"Evento"} inserido(a) com sucesso!");
            }
            catch (System.Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? StatusCodes.Status500InternalServerError, error.Value); ;
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraEventoCliente/{eventoAntigo}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraEventoCliente(FatClienteEventosModel registro, int eventoAntigo)
        {
            try
            {
                // The new field values come from the body, while eventoAntigo comes from the URL;
                // both are passed unchanged to the module.
                modulo.AlteraEventoCliente(registro, eventoAntigo);

                return Ok($"{"Evento"} alterado com sucesso!");
            }
            catch (System.Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? StatusCodes.Status500InternalServerError, error.Value); ;
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("ExcluiEventoCliente/{empresa}/{revenda}/{evento}/{cliente}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiEventoCliente(int empresa, int revenda, int evento, int cliente)
        {
            try
            {
                // All four route segments are forwarded in order, so DELETE
                // .../ExcluiEventoCliente/1/2/30/400 calls the module with empresa 1, revenda 2,
                // evento 30 and cliente 400.
                modulo.ExcluiEventoCliente(empresa, revenda, evento, cliente);

                return Ok($"{"Evento"} excluído(s) com sucesso!");
            }
            catch (System.Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? StatusCodes.Status500InternalServerError, error.Value); ;
            }
        }
    }
}
