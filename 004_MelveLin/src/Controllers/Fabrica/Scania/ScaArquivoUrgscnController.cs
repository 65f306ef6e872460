/*
 * Exposes one POST endpoint that passes the bound request body to the service's file-generation
 * method and returns its string result with status 200. Any exception goes to the error manager,
 * and the returned model's status code, or 500 when it has none, becomes the HTTP status, with the
 * model's value as the body.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
	[Route("Fabrica/Scania/ScaGeraArquivoUrgscn")]
	[ApiController]
	public class ScaArquivoUrgscnController : ControllerBase
	{
		private const string rota = "Fabrica/Scania/ScaGeraArquivoUrgscn";
		/// <summary>
		/// The field initializer runs once per controller instance, and ASP.NET Core creates a
		/// controller for each request, so each request gets its own service object.
		/// </summary>
		private readonly ScaArquivoUrgscnService modulo = new ScaArquivoUrgscnService();
        [HttpPost]
        [Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraArquivoUrgscn(ScaArquivoUrgscnRequest filtro)
        {
            try
            {
            	return Ok(modulo.GeraArquivo((filtro)));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
	}
}
