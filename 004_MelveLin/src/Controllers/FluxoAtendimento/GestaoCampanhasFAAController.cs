/*
 * Serves lookups for campaign management: the origin dealer list, sales manager and seller
 * selectors, the campaign list, and a detail query on one campaign field. Each action creates its
 * module for that request only, so no state survives between calls. BuscarCampanha and
 * AbreMergulhoCampanha take the same BuscarCampanhaRequest body, so the client can send the filter
 * it used to list campaigns when it opens a campaign's detail. Every exception goes through
 * ExceptionManager.RetornaMensagemDeErro, with 500 used when it yields no status code.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// All routes below are relative to this prefix, for example GET
    /// FluxoAtendimento/Campanhas/SelecionarRevenda/1.
    /// </summary>
    [Route("FluxoAtendimento/Campanhas")]
    [ApiController]
    public class GestaoCampanhasFAAController : ControllerBase
    {
        /// <summary>
        /// Seleção de revenda e filial
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="412">Erro de pré condição</response>
        /// <response code="500">Erro interno</response>
        [HttpGet]
        [Route("SelecionarRevenda/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ObterRevendaOrigemRS>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterRevendaOrigemRS>> SelecionarRevenda(int empresa)
        {
            try
            {
                // The second argument is always null here, so only empresa changes between
                // requests.
                return Ok(new GerRevendaModulo().ObterListaRevendasOrigem(empresa, null));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        /// <summary>
        /// Seleciona o SelRegistro do campo Gerente de Venda.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SelecionarGerenteVenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> GerUsuarioSelRegistro([FromBody] GerUsuarioSelRegistroModel model)
        {
            try
            {
                // The flags false and 0 are fixed for this screen. Only the posted model varies.
                var result = new GerUsuario().GerUsuarioSelRegistro(model, false, 0);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        /// <summary>
        /// Selecionar Vendedor
        /// </summary>
        /// <param name="model"></param>
        /// <returns>SelRegistro</returns>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="412">Erro de pré condição</response>
        /// <response code="500">Erro interno</response>
        [HttpPost]
        [Route("SelecionarVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarVendedor([FromBody] SelRegistroTimeVendaGerenteRequest model)
        {
            try
            {
                // The true flag is fixed. The posted request is passed as is to
                // SelRegistroTimeVendaGerente.
                return Ok(new FatVendedorModulo().SelRegistroTimeVendaGerente(model, true));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        /// <summary>
        /// Esse método é responsável por retornar a lista de registros de campanhas.
        /// </summary>
        /// <param name="model"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Pré condição falhou</response>
        /// <response code="500">Erro interno</response>
        [HttpPost]
        [Route("BuscarCampanha")]
        [ProducesResponseType(200, Type = typeof(List<BuscarCampanhaResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscarCampanhaResult>> BuscarCampanha([FromBody] BuscarCampanhaRequest model)
        {
            try
            {
                // The module's list is returned unchanged, so an empty list is still a 200
                // response.
                return Ok(new CacCampanhaModulo().BuscarCampanhas(model));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }
               
        /// <summary>
        /// Esse método é responsável por obter os dados do mergulho.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="campo"></param>
        /// <param name="campanha"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Pré condição falhou</response>
        /// <response code="500">Erro interno</response>
        [HttpPost]
        [Route("AbreMergulhoCampanha/{campo}/{campanha}")]
        [ProducesResponseType(200, Type = typeof(MergulhoGestaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MergulhoGestaoModel> AbreMergulhoCampanha([FromBody] BuscarCampanhaRequest model, string campo, int campanha)
        {
            try
            {
                // campo is a free string taken from the route, and campanha must bind as an
                // integer. For example, AbreMergulhoCampanha/X/15 passes "X" and 15. A non-numeric
                // campanha gets 400 from [ApiController] before this runs.
                return Ok(new CacCampanhaModulo().AbreMergulhoCampanha(model, campo, campanha));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same mapping as above: the module's status code if present, otherwise 500.
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }             
    }
}
