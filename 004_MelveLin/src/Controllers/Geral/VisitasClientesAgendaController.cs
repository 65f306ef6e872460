using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral
{
    /// <summary>
    /// Same error pattern as the kit controller: any exception becomes the status and body from
    /// ExceptionManager, or 500 when it gives no status.
    /// </summary>
    [Route("Geral/VisitasClientesAgenda")]
    [ApiController]
    public class VisitasClientesAgendaController : ControllerBase
    {
        /// <summary>
        /// The module is created with each controller instance, and so once per request.
        /// </summary>
        private readonly VisitasClientesAgendaModulo modulo = new VisitasClientesAgendaModulo();

        /// <summary>
        /// Metodo responsavel por pesquisar os dados para a aba de Retorno - vendenda
        /// </summary> 
        /// <param name="model">"Model com dados para filtro"</param>
        /// <returns>Lista com os dados encontrados</returns>
        /// <response code="200">Retorna uma lista com os dados</response>
        /// <response code="500">Retorno inesperado</response>
        [AcceptVerbs("POST")]
        [Route("PesquisaRetorno/")]
        [ProducesResponseType(200, Type = typeof(List<RequestVisitasClientes>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RequestVisitasClientes>> PesquisaRetorno(VisitasClientesAgendaModel model)
        {
            try
            {
                // The model goes to PesquisaRetorno unchanged; this action does no filtering of
                // its own.
                return Ok(modulo.PesquisaRetorno(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

    }
}
