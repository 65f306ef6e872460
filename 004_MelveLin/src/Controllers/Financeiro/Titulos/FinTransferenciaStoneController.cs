/*
 * Exposes the OpenBanking/Transferencia endpoints that create internal and external transfers,
 * list, insert and cancel stored transfer records, and fill selection lists for status and client
 * bank accounts. Every action is a thin pass-through: it forwards the route values or JSON body to
 * FinTransferenciaStoneModulo and wraps the return value in an HTTP result. Creation calls return
 * the resulting transfer model, so the caller gets back the record as the module produced it. The
 * list and selection endpoints let a screen fetch status options, a client's banks and then one
 * account's details before building a request. Exceptions from any call are caught and turned into
 * a status code and body by the shared exception manager, falling back to 500.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Results.Financeiro;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    /// <summary>
    /// All paths live under OpenBanking/Transferencia, for example POST
    /// OpenBanking/Transferencia/Listar.
    /// </summary>
    [Route("OpenBanking/Transferencia")]
    [ApiController]
    public class FinTransferenciaStoneController : Controller
    {
        /// <summary>
        /// Module instances are created with the controller instance and shared by all of its
        /// actions.
        /// </summary>
        private readonly FinTransferenciaStoneModulo _modulo = new FinTransferenciaStoneModulo();
        private readonly StoneOpenBankingModulo _openBankingModulo = new StoneOpenBankingModulo();

        [HttpPost("CriarTransferenciaInterna")]
        [ProducesResponseType(typeof(FinTransferenciaStoneModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<FinTransferenciaStoneModel> CriarTransferenciaInterna(TransferenciaInternaStoneRequest Payload)
        {
            try
            {
                // The internal-transfer request is passed whole to the module, and its returned
                // model becomes the 200 body.
                var result = _modulo.CriaTransferenciaInterna(Payload);

                return Ok(result);
            }
            catch (Exception e)
            {
                // The mapper decides the status code; a null code becomes 500 on the next line.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpPost("CriarTransferenciaExterna")]
        [ProducesResponseType(typeof(FinTransferenciaStoneModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<FinTransferenciaStoneModel> CriarTransferenciaExterna(TransferenciaExternaStoneRequest Payload)
        {
            try
            {
                // Same flow as the internal case, but with the external-transfer request type and
                // module method.
                var result = _modulo.CriaTransferenciaExterna(Payload);

                return Ok(result);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        #region FIN_TRANSACAO
        /// <summary>
        /// Listar uses POST so the filter object travels in the JSON body instead of the query
        /// string.
        /// </summary>
        [HttpPost("Listar")]
        [ProducesResponseType(typeof(FinTransferenciaStoneModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        public ActionResult<List<FinTransferenciaStoneModel>> ListaTransferencia(TransferenciaStoneFiltroRequest Filtro)
        {
            try
            {
                // Whatever the filter matches is returned; the module decides how an empty result
                // looks.
                var Consulta = _modulo.BuscaDadosTransferencia(Filtro);

                return Ok(Consulta);
            }
            catch (Exception e)
            {
                // Besides the 500 fallback, a 400 can come from the mapped status code or from
                // [ApiController] model validation before the action runs.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpPost("Insere")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        public ActionResult<string> InsereTransferencia(FinTransferenciaStoneModel Transferencia)
        {
            try
            {
                // The second argument is passed as true on every insert from this endpoint.
                _modulo.InsereFinTransferenciaStone(Transferencia, true);

                // The success text is fixed, giving "Transferencia inserido(a) com sucesso!"
                // regardless of the record inserted.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Transferencia"));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpPost("CancelarTransferencia")]
        [ProducesResponseType(typeof(void), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult CancelarTransferencia(FinTransferenciaStoneModel Payload)
        {
            try
            {
                // The full transfer model is sent to the module, which identifies and cancels the
                // record from it.
                _modulo.CancelarTransferencia(Payload);

                // Success answers with an empty 204 response, so callers should not expect a body.
                return NoContent();
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
        #endregion

        #region Objetos de selecao
        [HttpGet("SelRegistroStatus")]
        [ProducesResponseType(typeof(SelRegistroListaFixaStringCodigoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult SelRegistroStatus()
        {
            try
            {
                // No inputs: the module supplies the complete fixed list of status codes and their
                // descriptions.
                return Ok(_modulo.SelRegistroStatus());
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpGet("SelRegistroBancoCliente/{Cliente}")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroBancoCliente(int Cliente)
        {
            try
            {
                // Lists the bank entries of one client; the chosen entry feeds
                // BuscaDadosBancoCliente below.
                return Ok(_modulo.SelecionarBanco(Cliente));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpGet("BuscaDadosBancoCliente/{Cliente}/{ContaCorrente}")]
        [ProducesResponseType(typeof(DadosBancoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult BuscaDadosBancoCliente(int Cliente, string ContaCorrente)
        {
            try
            {
                // ContaCorrente binds as text, so a value such as 00123 reaches the module with
                // its leading zeros kept.
                return Ok(_modulo.BuscaDadosBanco(Cliente, ContaCorrente));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
        #endregion

        #region Stone
        [HttpGet("BuscaDadosIniciaisSaida/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(DadosIniciaisStoneResult), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<DadosIniciaisStoneResult> BuscaDadosIniciaisSaida(int Empresa, int Revenda)
        {
            try
            {
                // Returns the starting data for an outgoing transfer, scoped by the company and
                // dealership route values.
                return Ok(_modulo.DadosIniciaisStoneSaida(Empresa, Revenda));
            }
            catch (Exception e)
            {
                // Same error mapping as the other actions, with 500 as the fallback status.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
        #endregion
    }
}
