/*
 * Serves an inventory item query for parts. A GET returns configuration for an empresa and revenda
 * pair, a POST lists items matching a filter body, and a GET returns one item addressed by three
 * path integers. Each action passes its arguments to the shared module and sends the result back
 * as HTTP 200. Exceptions get their status and body from ExceptionManager, with 500 when no status
 * is given.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;

using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/Inventario/Manutencao/ConsultaItens")]
    [ApiController]
    public class PecConsultaItensInventarioController : ControllerBase
    {
        private const string rota = "Pecas/Inventario/Manutencao/ConsultaItens";

        /// <summary>
        /// Built with the controller, so under the default per-request controller lifetime it is
        /// not kept across requests.
        /// </summary>
        private readonly PecConsultaItensInventarioModulo modulo = new();
        
        [AcceptVerbs("GET")]
        [Route("Configuracao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(PecConfiguracaoConsultaItensInventarioModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecConfiguracaoConsultaItensInventarioModel> ConsultaConfiguracao(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.VerificaConfiguracao(empresa, revenda));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("")]
        [ProducesResponseType(200, Type = typeof(List<PecConsultaItensInventarioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecConsultaItensInventarioModel>> ConsultaItensInventario(PecParametrosConsultaItensInventarioModel parametros)
        {
            try
            {
                return Ok(modulo.ConsultaItensInventario(parametros));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("{empresa}/{revenda}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(PecConsultaItensInventarioModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecConsultaItensInventarioModel> ConsultaItemInventario(int empresa, int revenda, int codigo)
        {
            try
            {
                return Ok(modulo.ConsultaItemInventario(empresa, revenda, codigo));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }
    }
}
