/*
 * Provides POST lookup actions that each return a SelRegistro pick list. Most list transaction
 * types, told apart only by the TipoEntradaSaida value and a boolean passed to
 * tipoTransacaoModulo.SelRegistroTipoTransacao. The rest list documents, departments and payment
 * conditions. Each action passes its filter to one module method with a fixed kind argument and
 * wraps the result in 200 OK. Any exception goes to ExceptionManager.RetornaMensagemDeErro, whose
 * status code, or 500 when it has none, and value form the reply. The actions keep no state of
 * their own between requests.
 */
using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.Veiculos
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    public partial class VeiParametroController
    {
        #region Métodos para get
        /// <summary>
        /// Transaction types of kind TipoEntradaSaida.Novos. The enum is cast to int because that
        /// is the type SelRegistroTipoTransacao takes for the kind.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoNovos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoNovos(BuscaSelRegistro filtro)
        {
            try
            {
                // The TipoEntradaSaida value is the only difference between these transaction-type
                // searches. The final flag is true only for Aprovacao and CobrancaTransferencia.
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.Novos, false));
            }
            catch (Exception ex)
            {

                // RetornaMensagemDeErro chooses the status and body for the exception; the same
                // pattern repeats in every action below.
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                // StatusCode is nullable; when the mapper sets none, ?? falls back to 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// This is the same search as Novos but with the Seminovos kind. The route says Usados
        /// while the kind is Seminovos, so route names and enum names do not match one to one.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoUsados")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoUsados(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.Seminovos, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroDocumentos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDocumentos(GerDocumentoSelRegistro pFiltro)
        {
            try
            {
                return Ok(gerDocumentosModulo.SelRegistroDocumentos(pFiltro,(int)GerDocumentoModuloSelRegistroTipo.Todos));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The Aprovacao kind. If the true flag changes here, the CobrancaTransferencia search,
        /// which also passes true, needs the same check.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoParaAprovacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoParaAprovacao(BuscaSelRegistro filtro)
        {
            try
            {
                // This is one of the two searches that pass true as the last argument to
                // SelRegistroTipoTransacao.
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.Aprovacao, true));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route name says DevolucaoDemonstracao, but the kind passed is plain Devolucao, and
        /// the flag stays false.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoDevolucaoDemonstracao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoDevolucaoDemonstracao(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.Devolucao, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route suffix TipoE maps to TipoEntradaSaida.Emprestimo. The request body must fit
        /// the GerDocumentoSelRegistro shape.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoTipoE")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoTipoE(GerDocumentoSelRegistro pFiltro)
        {
            try
            {
                // Unlike the other transaction-type searches, this one takes a
                // GerDocumentoSelRegistro filter and not BuscaSelRegistro.
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(pFiltro, (int)TipoEntradaSaida.Emprestimo, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The Usados variant of the TipoE search uses the EmprestimoSeminovo kind with the same
        /// filter type and flag.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoTipoEUsados")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoTipoEUsados(GerDocumentoSelRegistro pFiltro)
        {
            try
            {
                // This takes the GerDocumentoSelRegistro filter, like the TipoE search above, with
                // EmprestimoSeminovo as the entry/exit type.
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(pFiltro, (int)TipoEntradaSaida.EmprestimoSeminovo, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroGerDepartamentoIdentificacaoV")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerDepartamentoIdentificacaoV(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                // This is called on the type GerDepartamentoModulo, not on the
                // gerDepartamentoModulo field, so the field's state plays no part in this search.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, (int)GerDepartamentoModuloSelRegistroTipo.Todos));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route says TransferenciaAutomatica, but the kind passed is CobrancaTransferencia.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoTransferenciaAutomatica")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoTransferenciaAutomatica(GerDocumentoSelRegistro pFiltro)
        {
            try
            {
                // This is the other search that passes true as the last argument, here with
                // CobrancaTransferencia.
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(pFiltro, (int)TipoEntradaSaida.CobrancaTransferencia, true));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The VendaDireta kind, with the BuscaSelRegistro filter and false as the flag.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoVendaDireta")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoVendaDireta(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.VendaDireta, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The request body binds straight to Modulos.Faturamento.FatCondicaoPagamento, and that
        /// same object is passed as the filter to the type's static search.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroFatCondicaoPagamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFatCondicaoPagamento(Modulos.Faturamento.FatCondicaoPagamento pFiltro)
        {
            // The kind comes from the enum in MelveLin.Geral.Modulos, qualified in full here.
            try
            {
                // This static call on the FatCondicaoPagamento type fixes the search kind to
                // NovosSeminovosIntermediacao, whatever the filter holds.
                return Ok(Modulos.Faturamento.FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(pFiltro, (int)MelveLin.Geral.Modulos.FatCondicaoPagamentoTipoSelRegistro.NovosSeminovosIntermediacao));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The VenderNovos kind. It is separate from the Novos kind used by
        /// SelRegistroTipoTransacaoNovos, so the two routes can return different lists.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoVeiculosNovos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoVeiculosNovos(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.VenderNovos, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The VenderUsados kind. In the same way, it is separate from the Seminovos kind behind
        /// SelRegistroTipoTransacaoUsados.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoVeiculosUsados")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoVeiculosUsados(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.VenderUsados, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The SaidaOutrasInternas kind. The route shortens it to SaidasInternas.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacaoSaidasInternas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoSaidasInternas(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, (int)TipoEntradaSaida.SaidaOutrasInternas, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                // The same mapping as the other actions: the mapped status, or 500, with the
                // mapped value as the body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion Métodos para get
    }
}
