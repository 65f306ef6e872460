/*
 * Exposes HTTP endpoints for assistance records, each forwarding its input directly to one method
 * of the service field and wrapping the result in a 200 response. Reads come through a GET list
 * and two POST queries, one by identifier and one by filter. Writes come through POST create, PUT
 * update and DELETE by integer id. Every action shares the same catch block: the exception goes to
 * the error manager, and the returned model's status code, or 500 when it has none, becomes the
 * HTTP status with the model's value as the body.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
	[Route("Fabrica/Scania/ScaCadAssistance")]
	[ApiController]
	public class ScaCadAssistanceController : ControllerBase
	{
		private const string rota = "Fabrica/Scania/ScaCadAssistance";
		/// <summary>
		/// A new service object comes with each controller instance, and ASP.NET Core creates
		/// controllers per request, so no service state carries over between requests.
		/// </summary>
		private readonly ScaCadAssistanceService modulo = new ScaCadAssistanceService();
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCadAssistanceModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCadAssistanceModel>> ListaRegistrosScaCadAssistance()
        {
            try
            {
            	// This call and every service call below except the filtered query pass null as
            	// their last argument.
            	return Ok(modulo.ObterListaScaCadAssistance(null));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadAssistanceModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadAssistanceModel> ObtemRegistroScaCadAssistance(ScaCadAssistanceBaseModel Identificador)
        {
            try
            {
            	// The action uses POST so the identifier model can arrive in the request body,
            	// since [ApiController] infers body binding for complex-type parameters.
            	return Ok(modulo.ObterRegistroScaCadAssistance(Identificador, null));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        [HttpPost]
        [Route("ObtemLista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCadAssistanceResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCadAssistanceResult>> ObtemListaScaCadAssistance(ScaCadAssistanceRequest Filtro)
        {
            try
            {
            	// Unlike ObtemRegistro, this query returns result objects rather than models, and
            	// the filter is the only argument the service receives.
            	return Ok(modulo.ObtemListaScaCadAssistance(Filtro));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCadAssistance(ScaCadAssistanceModel Registro)
        {
            try
            {
            	return Ok(modulo.CriaRegistroScaCadAssistance(Registro, null));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCadAssistance(ScaCadAssistanceEstruturaUpdateModel Registro)
        {
            try
            {
            	// The update body carries both the new data and the identifier of the record to
            	// change. They are unpacked here and passed separately, new data first and
            	// identifier second.
            	return Ok(modulo.AlteraRegistroScaCadAssistance(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        /// <summary>
        /// The id is bound from the URL segment. A segment that is not an integer fails model
        /// binding, and [ApiController] then answers 400 before the action body runs.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{IdAssistance}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCadAssistance(int IdAssistance)
        {
            try
            {
            	return Ok(modulo.ExcluiRegistroScaCadAssistance(IdAssistance, null));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
	}
}
