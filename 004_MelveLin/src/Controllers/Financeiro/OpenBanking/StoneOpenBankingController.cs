/*
 * An ASP.NET Core API controller exposes HTTP endpoints for boletos, payments, transfers, account
 * data, DDA and statement entries. Each action passes its bound arguments unchanged to one shared
 * module instance and sends the result in a success response. Any exception is caught in the
 * action and turned by ExceptionManager.RetornaMensagemDeErro into a status code and a body. The
 * controller keeps no state of its own beyond that module. Only the DDA action chains two module
 * calls, and their order matters.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Requests.Financeiro.Stone;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.Controllers.Financeiro.OpenBanking
{
    [Route("api/[controller]")]
    [ApiController]
    public partial class StoneOpenBankingController : ControllerBase
    {
        /// <summary>
        /// Created once per controller instance and never reassigned. Under default controller
        /// activation a new controller, and so a new module, is built for each request, so nothing
        /// held in the module carries over between requests.
        /// </summary>
        private readonly StoneOpenBankingModulo _modulo = new StoneOpenBankingModulo();

        #region Boletos

        /// <summary>
        /// Takes accountId from the route segment and forwards it without checks, so an odd or
        /// unknown id is handled, or rejected by a throw, in the module alone.
        /// </summary>
        [HttpPost]
        [Route("ListarBoletos/{accountId}")]
        [ProducesResponseType(200, Type = typeof(ListaBoletoStoneResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ListaBoletoStoneResponse> ListarBoletos(string accountId)
        {
            // Every action uses this same try/catch shape, so how errors are shown is decided in
            // one place, the exception manager, and not in each action.
            try
            {
                return Ok(_modulo.ListarBoletosGerados(accountId));
            }
            catch (Exception ex)
            {
                // The exception manager maps the caught exception to an object with an optional
                // StatusCode and a Value used as the response body.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500. For example, a result with StatusCode 400
                // yields a 400 response carrying Value, and one with no StatusCode yields 500 with
                // the same body. The ProducesResponseType attributes only document responses, so
                // whatever code comes back here is sent.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The model is a complex type, so the ApiController attribute binds it from the request
        /// body. Invalid model state is answered with an automatic 400 before this method runs.
        /// </summary>
        [HttpPost]
        [Route("EmissaoBoleto")]
        [ProducesResponseType(200, Type = typeof(EmissaoBoletoStoneResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EmissaoBoleto(EmissaoBoletoStoneModel model)
        {
            try
            {
                // Whatever the module returns for the issued boleto is serialized as the 200 body.
                return Ok(_modulo.EmitirBoleto(model));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }


        }

        /// <summary>
        /// The boleto id comes from the route. The 200 body is the module's return value as is, not
        /// a fixed message.
        /// </summary>
        [HttpPost]
        [Route("CancelamentoBoleto/{idBoleto}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelamentoBoleto(string idBoleto)
        {
            try
            {
                return Ok(_modulo.CancelarBoleto(idBoleto));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Looks up a single boleto by the route id and returns the module's result as the 200
        /// body.
        /// </summary>
        [HttpPost]
        [Route("RetornarBoleto/{idBoleto}")]
        [ProducesResponseType(200, Type = typeof(RetornoBoletoStoneResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoBoletoStoneResponse> RetornarBoleto(string idBoleto)
        {

            try
            {
                return Ok(_modulo.RetornarBoleto(idBoleto));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The requestId route value is forwarded as is. No parsing or format checks happen in the
        /// controller.
        /// </summary>
        [HttpPost]
        [Route("ConsultarDadosPedidoPagamento/{requestId}")]
        [ProducesResponseType(200, Type = typeof(DadosPedidoPagamentoStoneResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosPedidoPagamentoStoneResponse> ConsultarDadosPedidoPagamento(string requestId)
        {
            try
            {
                return Ok(_modulo.ConsultarDadosPedidoPagamento(requestId));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #endregion

        #region Open Banking

        /// <summary>
        /// Only 200 and 500 are declared here, yet a 400 or any other code from the exception
        /// manager is still returned as is. The payload is bound from the body.
        /// </summary>
        [HttpPost]
        [Route("CriaPagamento")]
        [ProducesResponseType(200, Type = typeof(CriacaoPagamentoOpenBankingResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CriacaoPagamentoOpenBankingResponse> CriaPagamento(CriacaoPagamentoOpenBankingRequest Payload)
        {
            try
            {
                return Ok(_modulo.CriaPagamento(Payload));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// A GET whose payment id comes from the route. A missing or unknown id is left to the
        /// module to report by throwing.
        /// </summary>
        [HttpGet]
        [Route("ConsultaPagamento/{idPagamento}")]
        [ProducesResponseType(200, Type = typeof(ConsultaPagamentoOpenBankingResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaPagamentoOpenBankingResponse> ConsultaPagamento(string idPagamento)
        {
            try
            {
                return Ok(_modulo.ConsultaPagamento(idPagamento));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The route template has no placeholder, so IdPagamento, a simple type, is bound from the
        /// query string. A missing value arrives as null and is passed on as null.
        /// </summary>
        [HttpPost]
        [Route("CancelaPagamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelaPagamento(string IdPagamento)
        {
            try
            {
                // The module's result, if any, is discarded. Success is signalled only by the call
                // returning without an exception.
                _modulo.CancelaPagamento(IdPagamento);
                // On success the response is 204 with no body, not a 200 carrying a string.
                return NoContent();
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The request is bound from the body and the module's transfer result is returned as the
        /// 200 body.
        /// </summary>
        [HttpPost]
        [Route("TransferenciaContasStone")]
        [ProducesResponseType(200, Type = typeof(TransferenciaContasStoneResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TransferenciaContasStoneResponse> TransferenciaContasStone(TransferenciaContasStoneRequest request)
        {
            try
            {
                return Ok(_modulo.TransferenciaContasStone(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// accountId comes from the route and the other parameters from the query string. The
        /// non-nullable int limit binds to 0 when absent, while a non-numeric value fails model
        /// validation and gives an automatic 400. Absent before, after and status arrive as null.
        /// </summary>
        [HttpGet]
        [Route("ListaTransferenciasInternas/{accountId}")]
        [ProducesResponseType(200, Type = typeof(ListaTransferenciasInternasResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ListaTransferenciasInternasResponse> ListaTransferenciasInternas(string accountId, string before, string after, int limit, string status)
        {
            try
            {
                return Ok(_modulo.ListaTransferenciasInternas(accountId, before, after, limit, status));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpGet]
        [Route("RetornaUmaTransferenciaInterna/{transferId}")]
        [ProducesResponseType(200, Type = typeof(RetornaUmaTransferenciaInternaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaUmaTransferenciaInternaResponse> RetornaUmaTransferenciaInterna(string transferId)
        {
            try
            {
                // Fetches one internal transfer by the route id and returns the module's result as
                // the 200 body.
                return Ok(_modulo.RetornaUmaTransferenciaInterna(transferId));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The id is read from the query string. The module's outcome is not inspected, and success
        /// always returns the same fixed confirmation text.
        /// </summary>
        [HttpPost]
        [Route("CancelaUmaTransferenciaInternaAgendada")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelaUmaTransferenciaInternaAgendada(string id)
        {
            try
            {
                _modulo.CancelaUmaTransferenciaInternaAgendada(id);
                return Ok("Transferência cancelada.");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Mirrors the internal transfer action but for other banks. The request body is forwarded
        /// and the module's result returned.
        /// </summary>
        [HttpPost]
        [Route("TransferenciaOutrosBancos")]
        [ProducesResponseType(200, Type = typeof(TransferenciaOutrosBancosResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TransferenciaOutrosBancosResponse> TransferenciaOutrosBancos(TransferenciaParaOutrosBancosRequest request)
        {
            try
            {
                return Ok(_modulo.TransferenciaOutrosBancos(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Unlike the internal list, the route has no placeholder, so accountId is also read from
        /// the query string. An absent limit again binds to 0.
        /// </summary>
        [HttpGet]
        [Route("ListaTransferenciasExternas")]
        [ProducesResponseType(200, Type = typeof(ListaTransferenciasExternasResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ListaTransferenciasExternasResponse> ListaTransferenciasExternas(string accountId, string before, string after, int limit)
        {
            try
            {
                return Ok(_modulo.ListaTransferenciasExternas(accountId, before, after, limit));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Fetches one external transfer by the route id and returns the module's result as the 200
        /// body.
        /// </summary>
        [HttpGet]
        [Route("RetornaUmaTransferenciaExterna/{transferId}")]
        [ProducesResponseType(200, Type = typeof(RetornaUmaTransferenciaExternaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaUmaTransferenciaExternaResponse> RetornaUmaTransferenciaExterna(string transferId)
        {
            try
            {
                return Ok(_modulo.RetornaUmaTransferenciaExterna(transferId));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Follows the internal cancel action. The query id is forwarded, and the fixed message is
        /// returned only if the module does not throw.
        /// </summary>
        [HttpPost]
        [Route("CancelaUmaTransferenciaExternaAgendada")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelaUmaTransferenciaExternaAgendada(string id)
        {
            try
            {
                _modulo.CancelaUmaTransferenciaExternaAgendada(id);
                return Ok("Transferência cancelada.");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

       

        /// <summary>
        /// The accountId comes from the query string and goes to the module's ConsultaDadosConta,
        /// so the endpoint name and the module method differ.
        /// </summary>
        [HttpGet]
        [Route("ConsultaDadosCliente")]
        [ProducesResponseType(200, Type = typeof(ConsultaDadosClienteResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConsultaDadosCliente(string accountId)
        {
            try
            {
                return Ok(_modulo.ConsultaDadosConta(accountId));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        /// <summary>
        /// The route name differs from the method name, so callers use ConsultaServicoDDA. The
        /// account model comes from the body, and both module steps receive the same instance.
        /// </summary>
        [HttpPost]
        [Route("ConsultaServicoDDA")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaIntegraServicoDDA(FinContaStoneModel contaStone)
        {
            try
            {
                // Import runs first and always. If it throws, the integration step below is
                // skipped and the error response is returned.
                _modulo.ExecucaoServicoDDAImportaService(contaStone);

                // Plain string equality, so only an exact uppercase "S" enables integration.
                // Values such as "s", "N" or null skip it.
                if (contaStone.IntegrarCodBarrasAutomatico == "S")
                {
                    // Runs only after a successful import. If it throws, the import already done
                    // is not undone here, yet the caller gets an error response.
                    _modulo.ExecucaoServicoDDAIntegraCodBarras(contaStone);
                }

                // The fixed success text is sent whether or not integration ran, so the response
                // does not say which steps executed.
                return Ok("DDA atualizado com sucesso!");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The route parameter is named AccountId with a capital letter, and route binding ignores
        /// case, so the template and the argument still match.
        /// </summary>
        [HttpGet]
        [Route("Saldo/{AccountId}")]
        [ProducesResponseType(200, Type = typeof(StoneBankingSaldoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<StoneBankingSaldoResponse> BuscaSaldo(string AccountId)
        {
            try
            {
                return Ok(_modulo.BuscaSaldo(AccountId));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #endregion

        /// <summary>
        /// Both route segments go to one generic lookup. The declared 200 type is object, so the
        /// shape of the body depends on what the module returns for the given TipoEntrada.
        /// </summary>
        [HttpGet]
        [Route("EntradaExtrato/{TipoEntrada}/{IdEntrada}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EntradaExtrato(string TipoEntrada, string IdEntrada)
        {
            try
            {
                return Ok(_modulo.ConsultaEntradaExtratoGenerico(TipoEntrada, IdEntrada));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
