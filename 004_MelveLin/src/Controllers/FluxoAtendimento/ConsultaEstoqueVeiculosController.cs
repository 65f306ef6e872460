using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Controller da consulta de estoque de veículos
    /// </summary>
    [ApiController]
    [Route("FAA/ConsultaEstoqueVeiculos")]
    public class ConsultaEstoqueVeiculosController : ControllerBase
    {
        /// <summary>
        /// Created per controller instance, and so per request, like the modules of the other
        /// controllers.
        /// </summary>
        private VeiculoCompartilhadoModulo modulo = new VeiculoCompartilhadoModulo();

        /// <summary>
        /// Busca informações da consulta estoque veículos
        /// </summary>
        /// <response code="200">Retorna objeto com os dados da busca</response>
        /// <response code="500">Ocorreu algum erro ao buscar as informações</response>
        [AcceptVerbs("POST")]
        [Route("ConsultaEstoque")]
        [ProducesResponseType(200, Type = typeof(List<ResultadoBuscaEstoqueIntermediario>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResultadoBuscaEstoqueIntermediario>> ConsultaVeiculos(BuscaEstoqueIntermediario dadosOrigem)
        {
            try
            {
                // The search result is returned directly; an exception is mapped to the exception
                // manager's status code, or 500 when none is set.
                return Ok(modulo.BuscaEstoqueIntermediario(dadosOrigem));
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }
    }
}
