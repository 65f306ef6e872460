/*
 * Exposes BotaoICarrosVeiculo, a POST that runs ICarrosServico2 on the controller's
 * ICarrosMetodosModulo for one Empresa and Revenda, then replies with a fixed success text.
 * Failures go through ExceptionManager, which can answer with any status, or 500 when it gives
 * none.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Veiculo;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Veiculos
{
    public partial class CoresVeiculoController
    {
        /// <summary>
        /// One ICarrosMetodosModulo is created per controller instance, and the action makes a
        /// single call on it.
        /// </summary>
        ICarrosMetodosModulo metodosICarros = new ICarrosMetodosModulo();

        /// <summary>
        /// The success path always returns 200, so the declared 412 and 503 results can only come
        /// from the status ExceptionManager assigns in the catch.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [HttpPost, Route("BotaoICarrosVeiculo/{Empresa}/{Revenda}")]
        public ActionResult BotaoICarros(int Empresa, int Revenda)
        {
            try
            {
                // This runs the colour sync for the given Empresa and Revenda before replying. Any
                // failure thrown there becomes an error status, never a partial success message.
                metodosICarros.ICarrosServico2(Empresa, Revenda);
                return Ok("Concluído com sucesso!");
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        }
    }
}
