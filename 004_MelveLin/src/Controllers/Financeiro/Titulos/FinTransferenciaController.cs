/*
 * Exposes HTTP endpoints for bank-to-bank transfers: lookups for departments, origins, clients and
 * banks, plus the POST that runs a transfer. Each action hands its route values or JSON body to a
 * module object and wraps the outcome in an HTTP result. The selection endpoints build a selection
 * object, run it with execute() and return it. Every action catches any exception and turns it
 * into a status code and body through the shared exception manager, so no error escapes as an
 * unhandled server fault. Reads and the transfer are independent calls, and the controller keeps
 * no state between them.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Financeiro.Modulos;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    /// <summary>
    /// Routes have no prefix, so a call looks like GET Transferencia/DadosCliente/42; with
    /// [ApiController], a route value that cannot bind to an int is rejected with 400 before the
    /// action body runs.
    /// </summary>
    [Route("Transferencia")]
    [ApiController]
    public class FinTransferenciaController : Controller
    {
        /// <summary>
        /// Both modules are created along with each controller instance and reused by every action
        /// of that instance; the bank lookup below builds its own module instead.
        /// </summary>
        private readonly FinTransferenciaModulo _modulo = new FinTransferenciaModulo();
        private readonly FinOrigemModulo _origemModulo = new FinOrigemModulo();

        [HttpGet("SelRegistroDepartamento/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult ObtemSelRegistroDepartamento(int Empresa, int Revenda)
        {
            try
            {
                // The department selection is keyed only by the company and dealership route
                // values; the extra arguments to the static factory are passed as they stand.
                var payload = new MelveLin.Geral.GerDepartamento(Empresa, Revenda);
                var selecao = MelveLin.Geral.GerDepartamento.SelRegistroGerDepartamento(payload, 0, false);

                // The selection runs here, so the object serialized by Ok already carries its
                // results.
                selecao.execute();

                return Ok(selecao);
            }
            catch (Exception e)
            {
                // Any exception is mapped into a result whose status code and value become the
                // response.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // When the mapper leaves StatusCode null, the response falls back to 500 with the
                // mapped value as body.
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpGet("SelRegistroOrigem/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult ObtemSelRegistroOrigem(int Empresa, int Revenda)
        {
            try
            {
                // Only Empresa and Revenda come from the route; the other four arguments are fixed
                // literals for every call.
                var selecao = _origemModulo.SelecionarFinOrigem(Empresa, Revenda, "", false, 0, "B");

                selecao.execute();

                return Ok(selecao);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpGet("ValidaOrigemBanco/{Empresa}/{Revenda}/{Origem}/{Utilizacao}/{Tipo}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ValidaOrigemBanco(int Empresa, int Revenda, int Origem, string Utilizacao, string Tipo)
        {
            try
            {
                // Whatever string ValidaOrigem returns is sent back as a 200 body; a validation
                // failure reaches the client only if ValidaOrigem throws.
                return Ok(_origemModulo.ValidaOrigem(Empresa, Revenda, Origem, Utilizacao, Tipo));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpGet("DadosCliente/{Cliente}")]
        [ProducesResponseType(typeof(DadosClienteResult), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult ObtemDadosCliente(int Cliente)
        {
            try
            {
                // The module returns the client data already shaped, and the action sends it as it
                // is.
                var result = _modulo.BuscaDadosCliente(Cliente);

                return Ok(result);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpGet("DadosBanco/{Empresa}/{Revenda}/{Banco}")]
        [ProducesResponseType(typeof(FinBancoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult ObtemDadosBanco(int Empresa, int Revenda, int Banco)
        {
            try
            {
                // A fresh bank module is made per request here rather than held in a field.
                var _finBancoModulo = new MelveLin.Financeiro.Modulos.FinBancoModulo();

                // The lookup key is the company, dealership and bank triple copied from the route
                // into the base model.
                var Consulta = _finBancoModulo.ObterRegistroFinBanco(new FinBancoBaseModel()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Banco = Banco
                });

                return Ok(Consulta);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [HttpPost("Transferir")]
        [ProducesResponseType(typeof(Boolean), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult Transferir(FinTransferenciaModel Payload)
        {
            try
            {
                // With [ApiController], the complex Payload is bound from the JSON request body.
                _modulo.ExecutaTransferencia(Payload);

                // The body is true only after ExecutaTransferencia returns; any failure goes
                // through the catch, so this action never answers false.
                return Ok(true);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
    }
}
