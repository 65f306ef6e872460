/*
 * Returns the alert list of one client through a single GET action and logs every call through
 * CNPUtils.GravaLogRequest with the request URL and client number. The log records the serialized
 * result on success or the exception message on failure.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento
{
	[Route("Faturamento/Cliente/Alerta")]
	[ApiController]
	public class FatClienteAlertaController : ControllerBase
	{
		private MelveLin.Faturamento.Modulo.FatClienteAlertaModulo modulo = new MelveLin.Faturamento.Modulo.FatClienteAlertaModulo();
		
		[ProducesResponseType(200, Type = typeof(List<FatClienteAlertaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[AcceptVerbs("GET")]
		[Route("{Cliente}")]
		public ActionResult<List<FatClienteAlertaModel>> ObterLista(int Cliente)
		{
			try
			{
				// Both boolean arguments are fixed at true. The result is serialized with
				// Newtonsoft.Json only for the log, and that serialization runs before Ok returns
				// the same object.
				var hasSolicitarAceiteCliente = modulo.ObterLista(Cliente, true, true);
				Utils.CNPComponentes.CNPUtils.GravaLogRequest(Microsoft.AspNetCore.Http.Extensions.UriHelper.GetDisplayUrl(Request), $"Cliente: {Cliente}", Newtonsoft.Json.JsonConvert.SerializeObject(hasSolicitarAceiteCliente), "", "log", false);
				return Ok(hasSolicitarAceiteCliente);
			}
			catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); Utils.CNPComponentes.CNPUtils.GravaLogRequest(Microsoft.AspNetCore.Http.Extensions.UriHelper.GetDisplayUrl(Request), $"Cliente: {Cliente}", ex.Message, "", "log", false); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
		}
	}
}
