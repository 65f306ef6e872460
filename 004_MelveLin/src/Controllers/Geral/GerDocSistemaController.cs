/*
 * Serves a list of GerDocSistemaModel records from GerDocSistemaModulo at
 * Geral/GerDocSistema/ObterGerDocSistema, with errors mapped through ExceptionManager.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/[controller]")]
    [ApiController]
    public class GerDocSistemaController : ControllerBase
    {
        private readonly GerDocSistemaModulo _modulo = new GerDocSistemaModulo();

        /// <summary>
        /// menu and contexto bind from the query string and default to null when absent. Both are
        /// passed to the module unchanged, so the module decides how a missing filter is treated.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterGerDocSistema")]
        [ProducesResponseType(200, Type = typeof(List<GerDocSistemaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerDocSistemaModel>> ObterGerDocSistema(int? menu = null, string contexto = null)
        {
            try
            {
                return Ok(_modulo.ObterGerDocSistema(menu, contexto));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The status falls back to 500 when the translated error has none.
                return StatusCode(
                    msgErro.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError),
                    msgErro.Value
                );
            }
        }
    }
}
