/*
 * Handles two steps of vehicle receipt through the controller's moduloApplication.
 * ConfirmarRecebimentoVeiculos confirms the receipt, and SaidaDoCampoChassi returns a
 * RetornoVeiculoAvaliado for a chassis. Unlike the other controllers, errors here go through
 * Conexao.GetInstance().RetornaMensagemUsuario and always answer 400, whatever status
 * ExceptionManager would have chosen.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Application.Veiculos;
using MelveLin.Financeiro.Modulo;
using MelveLin.Pecas.Modulos;
using System;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Infra;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Net;
using System.Net.Http;
using MelveLin.VeiculoCompartilhado.Modulo;
using VeiModeloModulo = MelveLin.Veiculo.Modulo.VeiModeloModulo;
using MelveLin.CRM.Compartilhado;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Compartilhado;
using MelveLin.Veiculos.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Veiculo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Veiculos.Transacoes.Entradas
{
    public partial class VeiRecebimentoVeiculosController
    {
        /// <summary>
        /// The final step of the receipt. Anything the module throws, including validation
        /// failures, is returned as a 400 with the user message.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConfirmarRecebimentoVeiculos")]
        [ProducesResponseType(200, Type = typeof(void))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConfirmarRecebimentoveiculos(ConfirmarRecebimentoveiculosRequest parametros)
        {
            try
            {
                // The module returns nothing. Success is signalled only by the empty 200 below.
                this.moduloApplication.ConfirmarRecebimentoveiculos(parametros);
                return Ok();
            }
            catch (Exception e)
            {
                // Conexao.GetInstance() is called only when an error occurs, and
                // RetornaMensagemUsuario turns the exception into the message sent as the body.
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                // The status is fixed at 400, so clients have to read the body to tell a
                // validation failure from any other error.
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Returns the module's RetornoVeiculoAvaliado unchanged, and errors follow the same
        /// fixed-400 path as ConfirmarRecebimentoveiculos.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SaidaDoCampoChassi")]
        [ProducesResponseType(200, Type = typeof(RetornoVeiculoAvaliado))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoVeiculoAvaliado> SaidaDoCampoChassi(SaidaDoCampoChassiRequest parametros)
        {
            try
            {
                // Runs when the user leaves the chassis field and returns what is known about that
                // vehicle.
                return Ok(this.moduloApplication.SaidaDoCampoChassi(parametros));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                // As in the confirm action, any exception, including one that would map to 500
                // elsewhere, is answered with 400 and the user message.
                return StatusCode(400, erroUsuario);
            }
        }
    }
}
