/*
 * Routes HTTP requests for integration records to PecIntegracoesModulo: listing every record,
 * listing names filtered by a request, fetching one record by identifier, and create, update and
 * delete. Each action calls one module method with its bound input and returns the value with 200.
 * Exceptions are handed to ExceptionManager.RetornaMensagemDeErro. The response then uses its
 * status code, or 500 when none is set, with its Value as the body.
 */
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Ecommerce
{
    [Route("Ecommerce/PecIntegracoes")]
    [ApiController]
    public class PecIntegracoesController : ControllerBase
    {
        /// <summary>
        /// Built in the field initializer, so every controller instance, and by default every
        /// request, gets a fresh module.
        /// </summary>
        readonly PecIntegracoesModulo modulo = new PecIntegracoesModulo();
        private const string rota = "Ecommerce/PecIntegracoes";

        /// <summary>
        /// Obtem lista de PecIntegracoes.
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<PecIntegracoesModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecIntegracoesModel>> ListaRegistrosPecIntegracoes()
        {
            try
            {
                // Takes no input; whatever list ObterListaPecIntegracoes returns, empty included,
                // is sent with 200.
                return Ok(
                    modulo.ObterListaPecIntegracoes()
                );
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// The IntegracoesNomeRequest is read from the JSON body, so clients call this listing with
        /// POST and a body rather than a query string.
        /// </summary>
        [HttpPost]
        [Route("ListaNome")]
        [ProducesResponseType(200, Type = typeof(List<IntegracoesNomeResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IntegracoesNomeResponse>> ListaRegistrosPecIntegracoesNome(IntegracoesNomeRequest request)
        {
            try
            {
                return Ok(
                    modulo.ObterListaPecIntegracoesNome(request)
                );


            }
            catch(Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// Obtem registro de PecIntegracoes.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(PecIntegracoesModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecIntegracoesModel> ObtemRegistroPecIntegracoes(PecIntegracoesBaseModel Identificador)
        {
            // Identificador is a PecIntegracoesBaseModel read from the body, so a single-record
            // lookup is made with POST; the module decides which record it matches.
            try
            {
                return Ok(
                    modulo.ObterRegistroPecIntegracoes(Identificador)
                );
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// Inclui um registro de PecIntegracoes.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecIntegracoes(PecIntegracoesModel Registro)
        {
            try
            {
                return Ok(
                    modulo.CriaRegistroPecIntegracoes(Registro)
                );
            }
            catch (Exception e)
            {
                // If CriaRegistroPecIntegracoes throws, the caller receives the mapped error
                // instead of a 200 response.
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// Altera um registro de PecIntegracoes.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecIntegracoes(PecIntegracoesEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper carries the new values and the record's key separately; they
                // are passed new data first, identifier second.
                return Ok(
                    modulo.AlteraRegistroPecIntegracoes(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro)
                );
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de PecIntegracoes.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{IdIntegracao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecIntegracoes(int IdIntegracao)
        {
            try
            {
                // IdIntegracao is taken from the route and bound as int, whereas the control
                // controller binds its id as long; a non-numeric or out-of-range segment is
                // rejected with 400 by [ApiController] before this runs.
                return Ok(
                    modulo.ExcluiRegistroPecIntegracoes(IdIntegracao)
                );
            }
            catch (Exception e)
            {
                // Shared error path: the handled error supplies the status and body, with 500 as
                // the fallback.
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }







    }
}
