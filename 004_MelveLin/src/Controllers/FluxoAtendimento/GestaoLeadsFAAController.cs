using System;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using MelveLin.CRM.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Both this controller and GestaoContatosController map SelecionarRevenda/{empresa} under
    /// FluxoAtendimento/Gestao; this one answers FluxoAtendimento/Gestao/SelecionarRevenda and the
    /// other FluxoAtendimento/Gestao/Contatos/SelecionarRevenda, so the prefixes must stay
    /// distinct.
    /// </summary>
    [Route("FluxoAtendimento/Gestao")]
    [ApiController]
    public class GestaoLeadsFAAController : ControllerBase
    {
        /// <summary>
        /// Seleciona a revenda no filtro para a gestão de Leads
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
                return Ok(new GerRevendaModulo().ObterListaRevendasOrigem(empresa));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Select Registro usado para Listar Gerente de Vendas na tela de Filtro do Gestão de Leads da FAA
        /// </summary>
        /// <param name="model">Receve a Empresa e Revenda</param>
        /// <returns>Lista o Registro</returns>
        [HttpPost("SelecionarGerenteVenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> GerUsuarioSelRegistro(GerUsuarioSelRegistroModel model)
        {
            try
            {
                return Ok(new GerUsuario().GerUsuarioSelRegistro(model));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Select Registro usado para Listar Vendedores na tela de Filtro do Gestão de Leads da FAA
        /// </summary>
        /// <param name="model">Receve a Empresa, Revenda e Gerente de Vendas</param>
        /// <returns>Lista o Registro</returns>
        [HttpPost("SelecionarVendedor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelecionarVendedor(SelRegistroTimeVendaGerenteRequest model)
        {
            try
            {
                // Unlike SelRegistroVendedorPorTimesVendas, the salesperson list here takes a
                // request model with the manager inside it and does not call execute on the
                // result.
                return Ok(new FatVendedorModulo().SelRegistroTimeVendaGerente(model));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Seleciona os meses para Data Inicial e Data Final na tela de filtro do Gestão de Leads da FAA
        /// </summary>
        /// <returns>Lista de Meses</returns>
        [HttpGet("ListaMes")]
        [ProducesResponseType(typeof(List<MesModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MesModel>> ListaMes()
        {
            try
            {
                // The month list comes from a shared utility and needs no filter, so the same list
                // fills both the start and end date pickers.
                return Ok(FENLEMEXUtils.ListaMes());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Popula o Grid da Gestão de Leads da FAA
        /// </summary>
        /// <param name="model">Receve os filtros como EMPRESA, REVENDA ETC</param>
        /// <returns>GestaoLeadsFAAResult</returns>
        [HttpPost("BuscarLeadsFaa")]
        [ProducesResponseType(typeof(GestaoLeadsFAAResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<GestaoLeadsFAAResult> BuscarLeadsFaa(GestaoLeadsFAARequest model)
        {
            try
            {
                // The same GestaoLeadsFAARequest filter is later posted back unchanged to the
                // drill-down actions, so the grid and its drill-downs must agree on the fields.
                return Ok(new GestaoLeadsModulo().BuscarLeadsFaa(model));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Abre o Mergulho da Propriedade Lead Site Concessionario da Gesta de Leads da FAA
        /// </summary>
        /// <param name="model">Recebe o filtro da Gestão de Leads FAA</param>
        /// <param name="tipo">Recebe se o tipo é multicanal</param>
        /// <param name="campo"></param>
        /// <returns>Lista de MergulhoGestaoModel</returns>
        [HttpPost("AbreMergulhoLeadsSiteConcessionario/{tipo}/{campo}")]
        [ProducesResponseType(typeof(MergulhoGestaoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<MergulhoGestaoModel> AbreMergulhoLeadsSiteConcessionario(GestaoLeadsFAARequest model, string tipo, string campo)
        {
            try
            {
                // campo is upper-cased before it reaches the module, so clients may send it in any
                // case; tipo is passed as sent. A missing campo cannot reach here because it is a
                // route segment.
                return Ok(new GestaoLeadsModulo().AbreMergulho(model, tipo, campo.ToUpper()));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Abre o Mergulho da Propriedade Providencias Registradas da Gesta de Leads da FAA
        /// </summary>
        /// <param name="model">Recebe o filtro da Gestão de Leads FAA</param>
        /// <param name="descricao">Recebe a descrição do mergulho que precisa abrir</param>
        /// <returns>Lista de MergulhoGestaoModel</returns>
        [HttpPost("AbreMergulhoProvidenciasRegistradas/{descricao}")]
        [ProducesResponseType(typeof(MergulhoGestaoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<MergulhoGestaoModel> AbreMergulhoProvidenciasRegistradas(GestaoLeadsFAARequest model, string descricao)
        {
            try
            {
                // descricao is a route segment, so it is URL-decoded by routing and may not
                // contain a slash; it is passed on without case normalisation.
                return Ok(new GestaoLeadsModulo().AbreMergulhoLeads(model, descricao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
