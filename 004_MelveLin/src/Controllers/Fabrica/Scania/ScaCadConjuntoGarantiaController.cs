/*
 * Exposes HTTP endpoints for warranty-set records, each forwarding its input to a method of the
 * service field and returning the result as 200. It offers a GET list, a POST lookup by
 * identifier, POST create, PUT update and a POST selection query. Errors go through the same
 * error-manager translation as the other controllers. The one exception is create, which also
 * checks the exception message for a unique-key violation and answers 412 in that case.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
	[Route("Fabrica/Scania/ScaCadConjuntoGarantia")]
	[ApiController]
	public class ScaCadConjuntoGarantiaController : ControllerBase
	{
		private const string rota = "Fabrica/Scania/ScaCadConjuntoGarantia";
		/// <summary>
		/// As in the other controllers, each controller instance, and so each request, gets its own
		/// new service object.
		/// </summary>
		private readonly ScaCadConjuntoGarantiaService modulo = new ScaCadConjuntoGarantiaService();
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCadConjuntoGarantiaListaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCadConjuntoGarantiaListaModel>> ListaRegistrosScaCadConjuntoGarantia()
        {
            try
            {
            	// The list endpoint returns list models, a separate type from the single-record
            	// model that ObtemRegistro returns.
            	return Ok(modulo.ObterListaScaCadConjuntoGarantia(null));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadConjuntoGarantiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadConjuntoGarantiaModel> ObtemRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaBaseModel Identificador)
        {
            try
            {
            	return Ok(modulo.ObterRegistroScaCadConjuntoGarantia(Identificador, null));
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
        public ActionResult<string> CriaRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaRequest Registro)
        {
            try
            {
            	// GetRegistro converts the request object before it reaches the service, so the
            	// service receives the record form rather than the raw request.
            	return Ok(modulo.CriaRegistroScaCadConjuntoGarantia(Registro.GetRegistro(), null));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The test is a plain substring match on the outer exception's message only, so
                // wording that appears only in an inner exception is not caught. When it matches,
                // it overrides whatever status the error model carries: a model status of 500, for
                // example, becomes 412, while the body stays erroModel.Value.
                if(ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                {
                    return StatusCode(412, erroModel.Value);
                }
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaEstruturaUpdateModel Registro)
        {
            try
            {
            	// Unlike the assistance update, this action passes the whole update structure to
            	// the service without unpacking it and without a trailing null argument.
            	return Ok(modulo.AlteraRegistroScaCadConjuntoGarantia(Registro));
            }
            catch (Exception ex)
            {
                var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
            }
        }
        [HttpPost]
        [Route("SelRegistroScaCadConjuntoGarantia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaService filtro)
        {
        	try
        	{
        		// The filter is passed through unchanged, and the service's result becomes the 200
        		// body.
        		return Ok(modulo.SelRegistroScaCadConjuntoGarantia(filtro));
        	}
        	catch(Exception ex)
        	{
        		var erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        		return StatusCode(erroModel.StatusCode.GetValueOrDefault((int)System.Net.HttpStatusCode.InternalServerError), erroModel.Value);
        	}
        }
	}
}
