/*
 * Serves HTTP endpoints under Recapagem/JunParametro that list, fetch, create and update
 * JunParametro records, plus one that returns a revenda selection. Each action passes its bound
 * input to a module call and wraps the result in a 200 response. On any exception, the action asks
 * ExceptionManager.RetornaMensagemDeErro for a status and body, and uses 500 when no status comes
 * back. The record actions share the controller's JunParametroModulo instance and need no call
 * order.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Recapagem.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Recapagem
{

    [Route("Recapagem/JunParametro")]
    [ApiController]
    public class JunParametroController : ControllerBase
    {
        private const string rota = "Recapagem/JunParametro";
        /// <summary>
        /// The module is built along with the controller. Under ASP.NET Core's default per-request
        /// controller activation, each request therefore gets its own module instance.
        /// </summary>
        readonly JunParametroModulo modulo = new JunParametroModulo();


        /// <summary>
        /// Empresa and Revenda bind from the path, so "Lista/3/7" calls ObterListaJunParametro(3,
        /// 7). Under default [ApiController] handling, a segment that is not an integer fails
        /// binding and returns 400 before this method runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<JunParametroModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<JunParametroModel>> ListaRegistrosJunParametro(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaJunParametro(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The 412 and 500 responses declared above can only arise here, because success
                // always goes through Ok with 200. A null StatusCode from the exception manager is
                // sent as 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST lets the identifier arrive in the request body, which [ApiController] infers as the
        /// binding source for a complex parameter like this one.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(JunParametroModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunParametroModel> ObtemRegistroJunParametro(JunParametroBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroJunParametro(Identificador));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroJunParametro(JunParametroModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroJunParametro(Registro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroJunParametro(JunParametroEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper carries both the new field values and the key of the record
                // to change, passed in that order. If the wrapper is null, reading it throws
                // inside the try, so that failure also goes through the exception manager.
                return Ok(modulo.AlteraRegistroJunParametro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroRevenda()
        {
            try
            {
                // A separate GerRevendaModulo is created for this call with fixed arguments, so
                // the endpoint takes no request input, and no 412 response is declared for it.
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda("", false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


    }
}
