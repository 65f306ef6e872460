/*
 * Serves the payment-method endpoints under Financeiro/MeiosDePagamento by handing each request to
 * a financial, dealership or department module and returning its result with 200. Two actions
 * share the controller's own module field, one builds a fresh GerRevendaModulo, and one calls a
 * static department method. Every action follows the same pattern: its try block returns the
 * module result, and its catch block turns any exception into an error body and status code
 * through ExceptionManager.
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
    /// <summary>
    /// Tabelas(21) <br/>
    /// </summary>
    [Route("Financeiro/MeiosDePagamento")]
    [ApiController]
    public partial class MeiosDePagamentoController : ControllerBase
    {
        /// <summary>
        /// Created with the controller instance, which ASP.NET Core builds per request by default,
        /// so no state is kept between requests. Only BuscaPagamentos and
        /// RetornaUltimaSequenciaQrBeltaroItem use it.
        /// </summary>
        private readonly MeiosDePagamentoApplicationModulo _modulo = new MeiosDePagamentoApplicationModulo();

        /// <summary>
        /// Tabelas(8) <br/>
        /// BeltaroWebService.svc/DMS/MovimentacaoFinanceira/SelPagamentoQRBeltaro<br/><br/>
        /// Tabelas:<br/>
        ///  CADMOV,EMPRESA,MCT_CLIENTE,MCT_VALIDOS_POR_CLASSE,REVENDA,STATUS_OPE,SYS_CLIENTE,WEB_SERVICE_PARAMETROS
        /// </summary>
        [HttpPost]
        [Route("BuscaPagamentos")]
        [ProducesResponseType(200, Type = typeof(PagamentoQRBeltaroResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PagamentoQRBeltaroResult> BuscaPagamentos([FromBody] PagamentoQRBeltaroCapa pagamento, string tipoDePagamento = "", string tipoServicoOS = "", string solicitacoesOs = "")
        {
            try
            {
                // The body is bound from JSON, while the three string filters come from the query
                // string. Each filter is an empty string when absent and is passed to the module
                // unchanged.
                return Ok(_modulo.BuscaPagamentos(pagamento, tipoDePagamento, tipoServicoOS, solicitacoesOs));
            }
            catch (Exception ex)
            {
                // Catches every exception type, so a module failure never escapes this action
                // unhandled.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, 500 is used; the mapped Value
                // becomes the response body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(2) <br/>
        /// BeltaroWebService.svc/DMS/MeiosDePagamento/RetornaIntegracoesMeioPgto <br/><br/>
        /// Tabelas:<br/>
        /// WEB_SERVICE_PARAMETROS,TOKENS_CLIENTE
        /// </summary>
        [HttpGet]
        [Route("ObterIntegracoes/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(MeiosDePagamentosIntegracoesModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MeiosDePagamentosIntegracoesModel> ObterIntegracoes(int empresa, int revenda)
        {
            try
            {
                // A new GerRevendaModulo is built for each call instead of using the shared
                // _modulo field, because integrations are read through the dealership module.
                GerRevendaModulo modulo = new GerRevendaModulo();
                MeiosDePagamentosIntegracoesModel retorno = modulo.ObterIntegracoes(empresa, revenda);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(1) <br/>
        /// BeltaroWebService.svc/DMS/GerDepartamento/SelRegistroGerDepartamentoModulo<br/><br/>
        /// Tabelas:<br/>
        /// GER_USUARIO_FILIAL
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDepartamentoAdiantamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamentoAdiantamento([FromBody] GerDepartamentoModuloSelRegistro model)
        {
            try
            {
                // The case index is fixed at 10, so callers cannot choose another selection case
                // through this route.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, indiceCase: 10));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tabelas(1) <br/>
        /// BeltaroWebService.svc/DMS/MeiosPagamento/RetornaUltimaSequenciaQrBeltaroItem <br/><br/>
        /// Tabelas:<br/>
        /// CADEST_QRLINX
        /// </summary>
        [HttpGet]
        [Route("RetornaUltimaSequenciaQrBeltaroItem/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> RetornaUltimaSequenciaQrBeltaroItem(int empresa, int revenda, long contato)
        {
            try
            {
                // With ApiController, a route segment that does not parse as int, or as long for
                // contato, fails model binding. That yields an automatic 400 before this line
                // runs, so the catch below never sees it.
                return Ok(this._modulo.RetornaUltimaSequenciaQrBeltaroItem(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
