/*
 * Exposes BotaoICarrosFamilia, a POST that calls ICarrosServico5 on the controller's
 * ICarrosMetodosModulo once for each of the type codes CARRO, CAMINHAO and MOTO, all with the same
 * Empresa and Revenda. It takes the same route parameters as BotaoICarrosVeiculo in
 * CoresVeiculoController, which makes a single ICarrosServico2 call. Errors are mapped by
 * ExceptionManager in the same way.
 */
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Utils.Geral;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Veiculo.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Veiculos
{
    public partial class VeiFamiliasVeiculoController
    {
        /// <summary>
        /// Private and created with the controller, so all three calls in BotaoICarros run on the
        /// same instance.
        /// </summary>
        private ICarrosMetodosModulo metodosICarros = new ICarrosMetodosModulo();

        [HttpPost]
        [Route("BotaoICarrosFamilia/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BotaoICarros(int Empresa, int Revenda)
        {
            try
            {
                // Runs in the fixed order car, truck, motorcycle; if one type throws, the later
                // types are not synced and earlier ones stay applied.
                metodosICarros.ICarrosServico5(Empresa, Revenda, "CARRO");
                metodosICarros.ICarrosServico5(Empresa, Revenda, "CAMINHAO");
                metodosICarros.ICarrosServico5(Empresa, Revenda, "MOTO");
                // The success message is returned only after all three vehicle types finish.
                return Ok("Concluído com sucesso!");
            }
            catch (Exception ex)
            {
                // An exception from any of the three calls lands here, and the reply carries
                // ExceptionManager's status, or 500 when it sets none.
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
