/*
 * Exposes one POST action that runs the ICarrosServico3 routine of ICarrosMetodosModulo for a
 * company and dealership, once per vehicle category, and answers with a fixed success text. Any
 * exception is turned into an HTTP error response by ExceptionManager.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Data;

namespace MelveLin.Controllers.Veiculos
{
    public partial class VeiOpcionaisVeiculoController
    {
        /// <summary>
        /// A new module is created for each controller instance, so calls made through it share
        /// nothing with other instances.
        /// </summary>
        private ICarrosMetodosModulo metodosICarros = new ICarrosMetodosModulo();

        [AcceptVerbs("POST")]
        [Route("BotaoICarrosOpcionais/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult BotaoICarros(int Empresa, int Revenda)
        {
            // Runs the sync once per vehicle category, in sequence. If one category throws, the
            // later ones are skipped and the earlier ones stay applied; nothing is rolled back
            // here.
            try
            {
                metodosICarros.ICarrosServico3(Empresa, Revenda, "CARRO");
                metodosICarros.ICarrosServico3(Empresa, Revenda, "CAMINHAO");
                metodosICarros.ICarrosServico3(Empresa, Revenda, "MOTO");
                return Ok("Concluído com sucesso!");
            }
            catch (Exception ex)
            {
                var laResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped result may carry no status code; GetValueOrDefault then answers 500
                // with the mapped value as the body.
                return StatusCode(laResponse.StatusCode.GetValueOrDefault(500), laResponse.Value);
            }
        }
    }
}
