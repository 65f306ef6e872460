/*
 * Adds vehicles to a proposta through SelecionaVeiculoProposta. Each call builds a
 * ManutencaoPropostaModulo and a PrecificacaoVeiculoModulo, then passes the pricing module into
 * the maintenance module's method. The result goes out as 200, and only a thrown exception reaches
 * ExceptionManager for status mapping.
 */
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo.Proposta;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using GerEmpresaModulo = MelveLin.Geral.Modulos.GerEmpresaModulo;
using Utils = MelveLin.Utils;
using Requests = MelveLin.DTO.Requests;
using Results = MelveLin.DTO.Results;
using VeiModeloModulo = MelveLin.Veiculo.Modulo.VeiModeloModulo;

namespace MelveLin.Controllers.Veiculos
{
    public partial class PropostaController
    {
        #region Modal Buscar Veículo na Proposta
        /// <summary>
        /// Serviço responsável por adicionar veículo(s) em uma proposta
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <response code="200" type="SelecionaVeiculoPropostaResult">Post executado com sucesso. Retorna propriedades de info de erro e chassis que falharam no lote</response>
        /// <response code="412">Erro de validação</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("SelecionaVeiculoProposta")]
        [ProducesResponseType(200, Type = typeof(SelecionaVeiculoPropostaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelecionaVeiculoPropostaResult> SelecionaVeiculoProposta(SelecionaVeiculoPropostaRequest request)
        {
            try
            {
                // Both modules are new for every call, so nothing carries over from one request to
                // the next.
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                var precificacaoModulo = new PrecificacaoVeiculoModulo();

                // The pricing module is passed in as an argument, so pricing for this call runs on
                // the instance built just above.
                return Ok(ManutencaoProposta.SelecionaVeiculoProposta(request, precificacaoModulo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault gives 500 only when RetornaMensagemDeErro sets no status. A
                // 412 validation status passes through unchanged.
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }
        #endregion
    }
}
