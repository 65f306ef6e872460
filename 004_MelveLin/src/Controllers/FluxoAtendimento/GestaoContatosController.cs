using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Every action here turns any exception into a status code and body chosen by
    /// ExceptionManager.RetornaMensagemDeErro, falling back to 500 when that result carries no
    /// status code, so callers never see an unhandled exception.
    /// </summary>
    [Route("FluxoAtendimento/Gestao/Contatos")]
    [ApiController]
    public class GestaoContatosController : ControllerBase
    {
        /// <summary>
        /// Seleciona a revenda no filtro para a gestão de contatos
        /// <para>Sendo que a Empresa representa o grupo</para>
        /// </summary>
        [HttpGet("SelecionarRevenda/{empresa}")]
        [ProducesResponseType(typeof(List<ObterRevendaOrigemRS>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ObterRevendaOrigemRS>> SelecionarRevenda(int empresa)
        {
            try
            {
                // The path value empresa is the group, and the branch list is built from it alone,
                // with no branch filter.
                return Ok(new GerRevendaModulo().ObterListaRevendasOrigem(empresa));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the error mapper falls back to 500; the body is whatever
                // Value holds, so the declared 412 and 500 types depend on that mapper.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Select Registro usado para Listar Gerente de Vendas na tela de Filtro do Gestão de contatos da FAA
        /// </summary>
        /// <param name="model">Receve a Empresa e Revenda</param>
        /// <returns>Lista o Registro</returns>
        [HttpPost("SelRegistroGerenteDeVendas")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerenteDeVendas(GerUsuarioSelRegistroModel model)
        {
            try
            {
                // This is the same lookup GestaoLeadsFAAController exposes as
                // SelecionarGerenteVenda, so changes to the model or query affect both screens.
                return Ok(new GerUsuario().GerUsuarioSelRegistro(model));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Select Registro usado para Listar Vendedores na tela de Filtro do Gestão de contatos da FAA e Times de Venda
        /// </summary>
        /// <param name="pFiltro">Recebe o Filtro com todos os Filtros da tela(Como Empresa e revenda)</param>
        /// <param name="multiplaEscolha"></param>
        /// <returns>Lista o Registro</returns>
        [HttpPost("SelRegistroVendedorPorTimesVendas")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<SelRegistro> SelRegistroVendedorPorTimesVendas([FromBody] FatVendedorModulo pFiltro, int? codigoGerente, bool multiplaEscolha = true)
        {
            try
            {
                // The body is bound straight into a FatVendedorModulo instance and passed back
                // into a fresh one as the filter; codigoGerente comes from the query string and
                // may be null.
                SelRegistro model = new FatVendedorModulo().SelRegistroVendedorPorTimesVendas(pFiltro, codigoGerente, multiplaEscolha);
                // The SelRegistro returned here has to be executed before serialising, otherwise
                // the response carries the unexecuted registro; the manager lookups above return
                // theirs without this call.
                model.execute();
                return Ok(model);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Fluxos - ObterQuadroTotalClientesPorFormaContato no GraficoEx
        /// </summary>
        /// <param name="model">Model para Grafico</param>
        /// <returns>Retorna uma lista de contatos</returns>
        [HttpPost("ObterQuadroTotalClientesPorFormaContato")]
        public ActionResult<List<CacFormaContatoModel>> ObterQuadroTotalClientesPorFormaContato(CacFormaContatoTotalizacaoRequest model)
        {
            try
            {
                // No response types are declared on this action or the next, so errors still go
                // through the catch below but are not listed for clients.
                return Ok(new CacFormaContatoModulo().ObterQuadroTotalClientesPorFormaContato(model));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Fluxos - ObterDetalhamentoContatos no GraficoEx
        /// </summary>
        /// <param name="model">Model para Grafico</param>
        /// <returns>Retorna uma lista de contatos</returns>
        [HttpPost("ObterDetalhamentoContatos")]
        public ActionResult<List<CacFormaContatoDetalhamento>> ObterDetalhamentoContatos(CacFormaContatoObterDetalhamentoRequest model)
        {
            try
            {
                // Returns contact detail rows for the channel chosen in the request, backing the
                // drill-down from the totals chart.
                return Ok(new CacFormaContatoModulo().ObterDetalhamentoContatos(model));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
