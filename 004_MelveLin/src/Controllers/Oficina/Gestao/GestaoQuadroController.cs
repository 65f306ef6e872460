/*
 * Exposes one POST endpoint, Oficina/Gestao/Quadro/BuscarDadosMapeamento. It passes the body to a
 * static module method and returns the resulting list as 200, and any exception goes through the
 * shared helper, whose status code is used, or 500 if it has none.
 */
using MelveLin.Controllers;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Gestao.Modulos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Gestao
{
    [ApiController]
    [Route(rota)]
    public class GestaoQuadroController : ControllerBase
    {
        /// <summary>
        /// A constant so it can feed the class-level Route attribute; the action's path is this
        /// prefix plus BuscarDadosMapeamento.
        /// </summary>
        private const string rota = "Oficina/Gestao/Quadro";

        [HttpPost("BuscarDadosMapeamento")]
        [ProducesResponseType(typeof(List<GestaoQuadroMapeamentoItem>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GestaoQuadroMapeamentoItem>> BuscarDadosMapeamento(GestaoQuadroMapeamentoRequest request)
        {
            try
            {
                return Ok(GestaoQuadroModulo.BuscarDadosMapeamento(request));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }
    }
}
