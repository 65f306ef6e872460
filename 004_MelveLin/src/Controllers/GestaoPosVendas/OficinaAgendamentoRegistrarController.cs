/*
 * Adds, as one part of a partial controller class, a GET endpoint that lists motivos de não venda
 * for an empresa and revenda taken from the route. It delegates to GerMotivoModulo and maps any
 * exception through ExceptionManager.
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
    [ApiController]
    [Route("GestaoPosVendas/Agendamento/Registrar")]
    public partial class OficinaAgendamentoRegistrarController : ControllerBase
    {
        /// <summary>Busca os motivos de não venda respectivos ao contato FAA</summary> 
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("GetMotivoNaoVenda/{Empresa}/{Revenda}")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<GerMotivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMotivoModel>> GetMotivoNaoVenda(int Empresa, int Revenda)
        {
            try
            {
                // Despite the variable name, this is a GerMotivoModulo, created anew on each
                // request.
                var cacContatoFAAModulo = new GerMotivoModulo();

                // The '+' character is passed unchanged on every call. Empresa and Revenda are
                // bound from the path as int, and a non-numeric segment fails binding, which
                // [ApiController] answers with 400 before the action runs.
                return Ok(cacContatoFAAModulo.BuscaMotivosContatoFAA(Empresa, Revenda, '+'));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }
    }
}
