/*
 * Reads and writes saved default settings through the static GerDefault helpers. Each call is
 * keyed by company, branch, form, user and a counter taken from the posted body.
 */
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/Default/")]
    [ApiController]
    public class GerDefaultController : ControllerBase
    {
        /// <summary>
        /// Reading uses POST, so the filter arrives in the body. The full route is
        /// Geral/Default/Get.
        /// </summary>
        [HttpPost]
        [Route("Get")]
        public ActionResult<string> Get(GetGerDefaultModel pFiltro)
        {
            try
            {
                return Ok(GerDefault.ObterDefault(pFiltro.empresa, pFiltro.revenda, pFiltro.formulario, pFiltro.usuario, pFiltro.contador));
            }
            catch (Exception e)
            {
                // Any exception becomes 400 with only the exception message as body; no status
                // code is taken from the error.
                return StatusCode(400, e.Message);
            }

        }

        [HttpPost]
        [Route("Post")]
        public ActionResult<string> Post(PostGerDefaultModel pFiltro)
        {
            try
            {
                // Besides the lookup keys, configuracao carries the value to store, and the
                // helper's returned string is sent back unchanged.
                return Ok(GerDefault.GravaDefault(pFiltro.empresa, pFiltro.revenda, pFiltro.formulario, pFiltro.usuario, pFiltro.configuracao, pFiltro.contador));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }
    }
}
