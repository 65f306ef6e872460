/*
 * Exposes one POST endpoint, Faturamento/NotasFiscais/ImportaNFTransferencia. It passes a
 * FatApplicationMovimentoImportarModel to FatApplicationMovimentoImportarModulo and returns the
 * result, turning any exception into the status and body given by RetornaMensagemDeErro.
 */
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net;

namespace MelveLin.Controllers.Faturamento.NotasFiscais
{
    /// <summary>
    /// EmiteNotaFIscalController uses this same prefix. Action routes added here must not repeat
    /// any of its routes, or ASP.NET Core will find an ambiguous match.
    /// </summary>
    [Route("Faturamento/NotasFiscais")]
    [ApiController]
    public class FatApplicationMovimentoImportarController : ControllerBase
    {
        private readonly FatApplicationMovimentoImportarModulo modulo = new();

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("ImportaNFTransferencia")]
        [ProducesResponseType(200, Type = typeof(FatApplicationMovimentoImportarModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FatApplicationMovimentoImportarModel> ImportaNFTransferencia(FatApplicationMovimentoImportarModel request)
        {
            try
            {
                return Ok(modulo.ImportaNFTransferencia(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
