/*
 * Registers a workshop contact through CacContatoFAAModulo and replies with a fixed success text
 * once the call returns.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral.Modulo;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Controllers.GestaoPosVendas
{
    public partial class OficinaAgendamentoRegistrarController
    {
        [HttpPost]
        [Route("RegistrarContatoOficina")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistrarContatoOficina(RegistrarContatoOficinaRequest model)
        {
            try
            {
                var cacContatFaaModulo = new CacContatoFAAModulo();
                // Any value this call returns is not used; success is signalled only by the call
                // finishing without an exception.
                cacContatFaaModulo.RegistrarContatoOficina(model);
                return Ok("Registro realizado com sucesso!");
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) works the same as the ?? 500 used by the other
                // controllers: a mapper result without a status code becomes a 500.
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value) ;
            }
        }
    }
}
