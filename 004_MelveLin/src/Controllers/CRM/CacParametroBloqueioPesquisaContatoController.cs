/*
 * Serves one GET endpoint, CRM/CacParametroModulo/ObtemRegistro, which reads a
 * CacParametroBloqueioPesquisaContatoModel for the empresa and revenda query values through a
 * module instance the controller holds. Any exception is mapped to the status code and body from
 * ExceptionManager.
 */
using System;
using System.Data;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM
{
    [Route("CRM/CacParametroModulo")]
    [ApiController]
    public class CacParametroBloqueioPesquisaContatoController : ControllerBase
    {
        private readonly CacParametroModulo modulo = new CacParametroModulo();

        [HttpGet, Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(CacParametroBloqueioPesquisaContatoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CacParametroBloqueioPesquisaContatoModel> ListaRegistroCacParametroModulo(int empresa, int revenda)
        {
            try
            {
                // The cast gives the null the IDbTransaction type, which fixes the signature the
                // call resolves to. No caller transaction is supplied for the read.
                return Ok(modulo.ObterRegistroCacParametroModulo(empresa, revenda, (IDbTransaction)null));
            }
            catch (Exception ex)
            {
                var vRetorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(vRetorno.StatusCode ?? 500, vRetorno.Value);
            }
        }
    }
}
