/*
 * Serves WHI-related endpoints under the Fabrica/Scania/ScaServicoWHI route. One GET queries
 * maintenance orders by chassis, licence and user through a ScaWhiWebServiceService built for that
 * call. The other actions work on ScaOsTransitoWhi records through the ScaWhiWebService field:
 * listing, fetching one, creating one, filtering and reprocessing a batch. Every action wraps its
 * result in a 200 response and turns any exception into a response through
 * ExceptionManager.RetornaMensagemDeErro.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using WHIService_V2;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaServicoWHI")]
    [ApiController]
    public class ScaServicoWHIController : ControllerBase
    {
		/// <summary>
		/// Serves only the ScaOsTransitoWhi actions; the chassis query below does not use it.
		/// </summary>
		private readonly ScaWhiWebService modulo = new ScaWhiWebService();
        private const string rota = "Fabrica/Scania/ScaServicoWHI";
		
		/// <summary>
		/// "Lista" with three segments and "Lista" with none are separate templates. A GET to Lista
		/// alone reaches ListaRegistrosScaWebWhi, while this action needs all three values in the
		/// path.
		/// </summary>
		[AcceptVerbs("GET")]
        [Route("Lista/{NumeroChassis}/{NumeroLicenca}/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(List<MaintenanceOrder>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MaintenanceOrder>> ListaRegistrosScaParametro(string NumeroChassis, string NumeroLicenca, string Usuario)
        {
			try
            {
				// A new ScaWhiWebServiceService is built for each call, separate from the modulo
				// field. Its result for the chassis, licence and user strings is returned
				// unchanged.
				return Ok(new ScaWhiWebServiceService().ConsultaOrdenPorChassisWHI(NumeroChassis, NumeroLicenca, Usuario));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaOsTransitoWhiModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaOsTransitoWhiModel>> ListaRegistrosScaWebWhi()
        {
			try
            {
				// This action takes no filter, so the whole list from ObterListaScaOsTransitoWhi
				// is sent back.
				return Ok(modulo.ObterListaScaOsTransitoWhi());
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaOsTransitoWhiModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaOsTransitoWhiModel> ObtemRegistroScaOsTransitoWhi(ScaOsTransitoWhiBaseModel Identificador)
        {
			try
            {
				// Identificador is a complex type and is read from the JSON body under the
				// [ApiController] binding rules.
				return Ok(modulo.ObterRegistroScaOsTransitoWhi(Identificador));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaOsTransitoWhi(ScaOsTransitoWhiModel Registro)
        {
			try
            {
				// The string the service returns for the new record becomes the 200 body.
				return Ok(modulo.CriaRegistroScaOsTransitoWhi(Registro));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        
        [AcceptVerbs("POST")]
        [Route("ObtemListaFiltroTransitoOS")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaOsTransitoWhiModel> ObterListaFiltroTransitoOsWhi(ScaServicoWHIFiltroTransitoOSRequest filtroTransitoOS)
        {
            try
            {
                // The filter request goes to the service as one body object. Whatever
                // ObterListaFiltroTransitoOs returns is placed in the 200 body as is.
                return Ok(modulo.ObterListaFiltroTransitoOs(filtroTransitoOS));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }       
		
		[AcceptVerbs("POST")]
        [Route("ReprocessarRegistros")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ReprocessarRegistros([FromBody] List<ScaOsTransitoWhiModel> registros)
        {
			try
            {
				// The whole list is passed in a single call. An exception from
				// ReprocessarRegistros therefore yields one error response for the entire batch,
				// not one per record. [FromBody] states explicitly what [ApiController] would
				// infer for a list parameter.
				return Ok(modulo.ReprocessarRegistros(registros));
            }
            catch (System.Exception erro)
            {
                // Same mapping as the other actions: the ObjectResult's status code, or 500 when
                // it has none, with its Value as the body.
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        #region Customizações
        #endregion
    }
}
