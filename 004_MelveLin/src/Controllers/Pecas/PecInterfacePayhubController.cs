/*
 * Exposes the Payhub HTTP endpoints and hands each request straight to the PecInterfacePayhub
 * module, returning its result as a 200 response. Every action shares one pattern: route and body
 * values are bound by ASP.NET Core, one module call runs inside a try block, and any exception
 * goes through ExceptionManager.RetornaMensagemDeErro to become a status code and payload. The
 * controller keeps no state across actions apart from the module instance held in a field, and the
 * actions need no particular call order.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Models.Geral;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;

namespace MelveLin.Controllers.Pecas
{
    [Route("Payhub")]
    [ApiController]
    [MethodGroup("Catalogo.Oficina.OficinaPremium")]
    public partial class PecInterfacePayhubController : ControllerBase
    {
        private const string rota = "Payhub";
        /// <summary>
        /// Created together with the controller object, so every action on that object works
        /// through this one module instance; only the paged card-origin lookup bypasses it.
        /// </summary>
        readonly PecInterfacePayhub moduloPayhub = new PecInterfacePayhub();

        /// <summary>
        /// Decides which Payhub controls are available for the service record identified in the
        /// body; the module builds a PecVisibilidadeBotoesPayhubModel from it.
        /// </summary>
        [HttpPost]
        [Route("RecursoDisponivel")]
        [ProducesResponseType(200, Type = typeof(PecVisibilidadeBotoesPayhubModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> PayhubVisivel([FromBody] DadosIdentificacaoAtendimentoModel dadosOrigem)
        {
            // Any failure inside the module, including the 412 conditions declared on other
            // actions, arrives here only as an exception, so the catch block is the single place
            // where error responses are shaped.
            try
            {
                return Ok(moduloPayhub.PayhubVisivel(dadosOrigem));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The error model's StatusCode is nullable; when the exception manager supplies no
                // code, the response falls back to 500, so a returned 412 stays 412 while null
                // becomes 500.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


        /// <summary>
        /// tipoEmail is an integer path segment; because the class has [ApiController], a value
        /// that cannot bind as int yields an automatic 400 before this method runs.
        /// </summary>
        [HttpPost]
        [Route("DadosCliente/{tipoEmail}")]
        [ProducesResponseType(200, Type = typeof(PecDadosClientePayhubModel))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> ObtemDadosClientePayhub([FromBody] DadosIdentificacaoAtendimentoModel dadosOrigem, [FromRoute] int tipoEmail)
        {
            try
            {
                // Passes the body and the route's tipoEmail together, so the same identification
                // data can produce client data for different email types.
                return Ok(moduloPayhub.ObtemDadosClientePayhub(dadosOrigem, tipoEmail));
            }
            catch (Exception ex)
            {                
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }            
        }
        /// <summary>
        /// All four path segments are required for this route to match; selecionado comes from the
        /// query string instead and is forwarded unchanged.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroFormaPagamentoCartao/{Empresa}/{Revenda}/{Contato}/{Tipo}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObtemSelRegistroPagamentosPayhub([FromRoute] int Empresa, [FromRoute] int Revenda, [FromRoute] long Contato, [FromRoute] string Tipo, [FromQuery] string selecionado)
        {
            try
            {
                // The module takes its arguments in a different order from the route template
                // (selecionado, Empresa, Contato, Revenda, Tipo), so keep this mapping aligned if
                // either signature changes.
                return Ok(moduloPayhub.SelecionaMeiosPagamento(selecionado, Empresa, Contato, Revenda, Tipo));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// pFiltro has no binding attribute, but [ApiController] infers complex parameters from the
        /// request body, so the paging request and its FormaPagamentoCartaoRequest filter are read
        /// from JSON.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<FormaPagamentoCartaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterFormaPagamentoCartaoPaginado")]
        public ActionResult<SQLPaginacaoResultado<FormaPagamentoCartaoModel>> ObterFormaPagamentoCartaoPaginado(SQLPaginacaoRequest<FormaPagamentoCartaoModel, FormaPagamentoCartaoRequest> pFiltro)
        {
            try
            {
                // The module returns the page wrapper itself, so the total and items reach the
                // client exactly as SQLPaginacaoResultado lays them out.
                return Ok(moduloPayhub.ObterFormaPagamentoCartaoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Returns the preset values that the selection lists for company, branch and payment
        /// condition should start with.
        /// </summary>
        [HttpGet]
        [Route("ValoresDefaultSelRegistros/{Empresa}/{Revenda}/{Condicao}")]
        [ProducesResponseType(200, Type = typeof(ValoresDefaultSelRegistrosModel))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValoresDefaultSelRegistrosModel> ValoresDefaultSelRegistros([FromRoute] int Empresa, [FromRoute] int Revenda, [FromRoute] int Condicao) {
            try
            {
                // The three route integers go to CalculaValoresDefault in the same order as they
                // appear in the path.
                return Ok(moduloPayhub.CalculaValoresDefault(Empresa, Revenda, Condicao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Builds the bank selection list for one company, branch and payment condition.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroBanco/{Empresa}/{Revenda}/{Condicao}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]        
        public ActionResult<object> ObtemSelRegistroBancoPayhub([FromRoute] int Empresa, [FromRoute] int Revenda, [FromRoute] int Condicao)
        {
            try
            {
                return Ok(moduloPayhub.SelecionaBanco(Empresa, Revenda, Condicao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Builds the selection list of advance origins for the given company, branch and
        /// condition.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroOrigemAdiantamento/{Empresa}/{Revenda}/{Condicao}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> ObtemSelRegistroOrigemAdiantamentoPayhub([FromRoute] int Empresa, [FromRoute] int Revenda, [FromRoute] int Condicao)
        {
            try
            {
                return Ok(moduloPayhub.SelecionaOrigem(Empresa, Revenda, Condicao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Card-origin selection list, keyed by the same three route values as the advance-origin
        /// route.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroOrigemCartao/{Empresa}/{Revenda}/{Condicao}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> ObtemSelRegistroOrigemCartaoPayhub([FromRoute] int Empresa, [FromRoute] int Revenda, [FromRoute] int Condicao)
        {
            try
            {
                // Same module call with the same arguments as the advance-origin route; the two
                // endpoints differ only in their path.
                return Ok(moduloPayhub.SelecionaOrigem(Empresa, Revenda, Condicao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Paged card-origin search, with paging and filter bound from the body like the paged
        /// card-payment route.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<OrigemCartaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterOrigemCartaoPaginado")]
        public ActionResult<SQLPaginacaoResultado<OrigemCartaoModel>> ObterOrigemCartaoPaginado(SQLPaginacaoRequest<OrigemCartaoModel, OrigemCartaoRequest> pFiltro)
        {
            try
            {
                // Called on the PecInterfacePayhub type rather than on moduloPayhub, so this path
                // does not use the controller's module instance.
                return Ok(PecInterfacePayhub.ObterOrigemCartaoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// The lowercase parameters carry no [FromRoute], yet they bind from the path because their
        /// names match the template placeholders.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(BancoCondicaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterCondicaoBancoPadrao/{empresa}/{revenda}/{condicao}")]
        public ActionResult<BancoCondicaoModel> ObterCondicaoBancoPadrao(int empresa, int revenda, int condicao)
        {
            try
            {
                return Ok(moduloPayhub.ObterCondicaoBancoPadrao(empresa, revenda, condicao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Returns the card origin used by default for the given company, branch and condition,
        /// bound from the path by name like the bank lookup above.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(OrigemCartaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterOrigemPadraoCartao/{empresa}/{revenda}/{condicao}")]
        public ActionResult<OrigemCartaoModel> ObterOrigemPadraoCartao(int empresa, int revenda, int condicao)
        {
            try
            {
                return Ok(moduloPayhub.ObterOrigemPadraoCartao(empresa, revenda, condicao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Lists Payhub payment conditions matching the filter posted in the body; the declared
        /// success payload is a List of ListaCondicoesPagamentoPayhubModel.
        /// </summary>
        [HttpPost]
        [Route("ListaCondicoesPagamentoPayhub")]
        [ProducesResponseType(200, Type = typeof(List<ListaCondicoesPagamentoPayhubModel>))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> ListaCondicoesPagamentoPayhub([FromBody] FiltroCondicoesPagamentoPayhubModel dadosOrigem)
        {
            try
            {
                // Whatever list the module returns, including an empty one, is sent back as-is
                // with 200.
                return Ok(moduloPayhub.ListaCondicoesPagamento(dadosOrigem));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
