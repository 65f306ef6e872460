/*
 * Exposes QR payment and Connect operations. _modulo creates and cancels QR payments.
 * _connectModulo generates and lists Connect advance requests, generates QR advance requests,
 * finds a seller's department and fills the payment-method dropdown. One further action reads a
 * payment-condition value through OfiFormaPagamentoModulo. TimeoutQRBeltaroService is the shared
 * state: QR-type payments and QR advance requests are added to it as pending only after the module
 * call succeeds, and QR-type cancellations are removed from it after the cancel. Every action
 * catches exceptions and maps them through RetornaMensagemDeErro.
 */
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.Application.Financeiro.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Connect;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulos;
using MelveLin.Services;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro
{
    public partial class MeiosDePagamentoController
    {
        /// <summary>
        /// Built by a field initializer, so each controller instance gets its own
        /// ConnectApplicationModulo. It serves the Connect advance, department, QR advance and
        /// dropdown actions, while the QR payment actions use _modulo.
        /// </summary>
        private readonly ConnectApplicationModulo _connectModulo = new ConnectApplicationModulo();

        /// <summary>
        /// Tabelas(1) <br/>
        /// BeltaroWebService.svc/DMS/MovimentacaoFinanceira/CriaPgtoQRBeltaro<br/><br/>
        /// Tabelas:<br/>
        ///  CADEST_QRLINX
        /// </summary>
        [HttpPost]
        [Route("CriaPagamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaPagamento([FromBody] PagamentoQRBeltaroModel pagamento) 
        {
            // The payment is created first. The QR tracking step is reached only if that succeeds,
            // so a failed creation leaves nothing pending in TimeoutQRBeltaroService.
            try
            {
                string retorno = _modulo.CriaPagamento(pagamento);

                //TimeOutQRBeltaro
                if (pagamento.Item.Tipo.Equals('Q'))
                {
                    // Only items whose Tipo equals 'Q' are registered as pending; other types are
                    // created without timeout tracking. If registration throws, the payment
                    // already exists but the caller receives the mapped error instead of retorno.
                    TimeoutQRBeltaroService.AdicionaItemPendente(pagamento.Item);
                }

                // retorno is the string CriaPagamento returned, passed back unchanged.
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // RetornaMensagemDeErro decides the status and body, and 500 is used when it
                // supplies no status; every action in this file ends the same way.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(7) <br/>
        /// BeltaroWebService.svc/DMS/MovimentacaoFinanceira/CancPagtoQRBeltaro <br/><br/>
        /// Tabelas:<br/>
        /// CADEST_QRLINX, CADMOV, MCT_CLIENTE, MCT_VALIDOS_POR_CLASSE, REVENDA, SYS_CLIENTE, WEB_SERVICE_PARAMETROS
        /// </summary>
        [HttpPost]
        [Route("CancelaPagamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelaPagamento([FromBody] PagamentoQRBeltaroItem pagamento, string perguntaConfirmarCancelamento = null)
        {
            // perguntaConfirmarCancelamento is optional and defaults to null; it goes straight to
            // CancelaPagamento together with the item.
            try
            {
                // The cancel runs before the QR item leaves timeout tracking, mirroring
                // CriaPagamento, where registration follows creation.
                string retorno = _modulo.CancelaPagamento(pagamento, perguntaConfirmarCancelamento);

                //TimeOutQRBeltaro
                if (pagamento.Tipo.Equals('Q'))
                {
                    // The cast assumes the bound item is a PagamentoQRBeltaroInfo. If the runtime
                    // type differs, an InvalidCastException is raised and reported through the
                    // error handler, after the cancel has already gone through.
                    TimeoutQRBeltaroService.RemoveItem(((PagamentoQRBeltaroInfo)pagamento).Identificador);
                }

                // Returns the string from CancelaPagamento unchanged.
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(8) <br/>
        /// BeltaroWebService.svc/DMS/Adiantamento/GerarSolicitacaoAdiantamentoConnect<br/><br/>
        /// Tabelas:<br/>
        /// CX_CART_CONNECT,GRUPO_EMPRESA,CX_CONNECT_GATEWAY,FIN_INDICE_FINANCEIRO,GER_REVENDA,USUARIOS,TOKENS_CLIENTE,CX_CONNECT_GATEWAY_CFG
        /// </summary>
        [HttpPost]
        [Route("GerarSolicitacaoAdiantamentoConnect")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GerarSolicitacaoAdiantamentoConnect([FromBody] DTO.Models.Financeiro.Connect.AdiantamentoConnectModel adiantamento)
        {
            // Any value from GerarSolicitacaoAdiantamentoConnect is discarded, and on success the
            // caller always gets the fixed message below. The declared 208 confirmation can only
            // come from the catch branch, since this branch always answers 200.
            try
            {
                _connectModulo.GerarSolicitacaoAdiantamentoConnect(adiantamento);
                return Ok("Solicitação de adiantamento gerada com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(5) <br/>
        /// BeltaroWebService.svc/DMS/Adiantamento/ConsultarSolicitacoesAdiantamentosConnect<br/><br/>
        /// Tabelas:<br/>
        /// CX_CART_CONNECT,CX_CONNECT_GATEWAY,USUARIOS
        /// </summary>
        [HttpPost]
        [Route("ConsultarSolicitacoesAdiantamentosConnect")]
        [ProducesResponseType(200, Type = typeof(List<RetornoConsultaSolicitacaoAdiantamentoConnectModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoConsultaSolicitacaoAdiantamentoConnectModel>> ConsultarSolicitacoesAdiantamentosConnect([FromBody] ConsultaSolicitacoesAdiantamentoConnectModel consulta)
        {
            try
            {
                // FinalizaItensPagos in MeioDePagamentoOnlineController uses the same query but
                // first forces the status to Liquidado; here the caller's filter is passed as
                // sent.
                return Ok(_connectModulo.ConsultarSolicitacoesAdiantamentosConnect(consulta));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(4) <br/>
        /// BeltaroWebService.svc/DMS/Oficina/BuscaValorCondicaoPagamentoConnectPecas<br/><br/>
        /// Tabelas:<br/>
        /// CADMOV, CADMOVCTO, FIN_CONTA_CORRENTE, CLIENTES
        /// </summary>
        [HttpGet]
        [Route("BuscaValorCondicaoPagamentoConnectPecas/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(decimal))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<decimal> BuscaValorCondicaoPagamentoConnectPecas(int empresa, int revenda, long contato)
        {
            try
            {
                // A new OfiFormaPagamentoModulo is made on each call. empresa, revenda and contato
                // come from the route, with contato as a long.
                OfiFormaPagamentoModulo modulo = new OfiFormaPagamentoModulo();
                return Ok(modulo.BuscaValorCondicaoPagamentoConnectPecas(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(3) <br/>
        /// BeltaroWebService.svc/DMS/GerDepartamento/ObterDepartamentoVendedor<br/><br/>
        /// Tabelas:<br/>
        /// GER_DEPARTAMENTO, GER_USUARIOS_DEPARTAMENTO, GER_USUARIO_FILIAL
        /// </summary>
        [HttpGet]
        [Route("ObterDepartamentoVendedor/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(int?))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int?> ObterDepartamentoVendedor(int empresa, int revenda, int usuario)
        {
            try
            {
                // The int? from ObterDepartamentoVendedor goes straight into Ok; the route
                // supplies empresa, revenda and usuario.
                return Ok(_connectModulo.ObterDepartamentoVendedor(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(9) <br/>
        /// BeltaroWebService.svc/DMS/Adiantamento/GerarSolicitacaoAdiantamentoQrBeltaro<br/><br/>
        /// Tabelas:<br/>
        /// COMISSÃO_INDICES_FINANCEIROS, WEB_SERVICE_PARAMETROS, FIN_INDICE_FINANCEIRO, CADEST_QRLINX, GER_USUARIO_FILIAL, GER_DEPARTAMENTO, GER_USUARIOS_DEPARTAMENTO, GER_REVENDA, USUARIOS
        /// </summary>
        [HttpPost]
        [Route("GerarSolicitacaoAdiantamentoQrBeltaro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GerarSolicitacaoAdiantamentoQrBeltaro([FromBody] DTO.Models.Financeiro.Connect.AdiantamentoConnectModel adiantamento)
        {
            try
            {
                // Whatever GerarSolicitacaoAdiantamentoQrBeltaro returns is registered as pending
                // with TimeoutQRBeltaroService, with no Tipo check as in CriaPagamento. If
                // registration throws, the request has already been generated but the caller gets
                // the mapped error. On success the fixed message is sent and the generated item is
                // not returned.
                TimeoutQRBeltaroService.AdicionaItemPendente(_connectModulo.GerarSolicitacaoAdiantamentoQrBeltaro(adiantamento));
                return Ok("Solicitação de adiantamento gerada com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(1) <br/>
        /// BeltaroWebService.svc/DMS/Adiantamento/DropDownMeiosDepagamentos<br/><br/>
        /// Tabelas:<br/>
        /// CONNECT_GATEWAY_CFG
        /// </summary>
        [HttpGet]
        [Route("DropDownMeiosDepagamentos/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Financeiro.Connect.CamposDropDownMeiosPagamentoModel>))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Financeiro.Connect.CamposDropDownMeiosPagamentoModel>> DropDownMeiosDepagamentos(int empresa, int revenda)
        {
            try
            {
                // The dropdown list for the empresa and revenda route values is returned exactly
                // as ConnectApplicationModulo builds it. As with the other Connect actions, a 208
                // can only come from the error path.
                return Ok(_connectModulo.DropDownMeiosDepagamentos(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
