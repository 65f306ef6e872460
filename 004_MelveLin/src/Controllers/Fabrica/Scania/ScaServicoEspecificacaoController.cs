/*
 * Exposes list, read, create, update and delete endpoints for ScaServicoEspecificacao records
 * under the Fabrica/Scania/ScaServicoEspecificacao route. Each request goes straight to one
 * ScaServicoEspecificacaoService instance, and the service's return value is wrapped in a 200
 * response. All actions share the same error path: any exception is handed to
 * ExceptionManager.RetornaMensagemDeErro, and the status code and body it produces become the
 * response. Beyond the service object, nothing is kept between calls.
 */
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaServicoEspecificacao")]
    [ApiController]
    public class ScaServicoEspecificacaoController : ControllerBase
    {
		/// <summary>
		/// The service is created along with the controller rather than injected. ASP.NET Core
		/// builds a controller per request by default, so each request gets its own service object.
		/// </summary>
		private readonly ScaServicoEspecificacaoService modulo = new ScaServicoEspecificacaoService();
        private const string rota = "Fabrica/Scania/ScaServicoEspecificacao";
		
		/// <summary>
		/// Empresa comes from the route segment. A value that cannot be bound as an int is rejected
		/// by the [ApiController] model validation with a 400, so this method does not run.
		/// </summary>
		[AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ScaServicoEspecificacaoCodModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaServicoEspecificacaoCodModel>> ListaRegistrosScaServicoEspecificacao(int Empresa)
        {
			try
            {
				return Ok(modulo.ObterListaScaServicoEspecificacao(Empresa));
            }
            catch (System.Exception erro)
            {
                // RetornaMensagemDeErro maps the exception to an ObjectResult. Its StatusCode is
                // reused, with 500 as the fallback when it is null, and its Value becomes the
                // response body. Every action in this controller ends this way.
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaServicoEspecificacaoCodModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaServicoEspecificacaoCodModel> ObtemRegistroScaServicoEspecificacao(ScaServicoEspecificacaoBaseModel Identificador)
        {
			try
            {
				// Identificador is a complex type, so [ApiController] binds it from the JSON
				// request body. That is why a lookup of one record travels as a POST here.
				return Ok(modulo.ObterRegistroScaServicoEspecificacao(Identificador));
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
        public ActionResult<string> CriaRegistroScaServicoEspecificacao(ScaServicoEspecificacaoCodModel Registro)
        {
			try
            {
				// The string the service returns for the new record is sent back unchanged as the
				// 200 body.
				return Ok(modulo.CriaRegistroScaServicoEspecificacao(Registro));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaServicoEspecificacao(ScaServicoEspecificacaoEstruturaUpdateModel Registro)
        {
			try
            {
				// The update body is a wrapper. Its NovosDadosRegistro and IdentificadorRegistro
				// are passed in that order: new data first, key second. If Registro is null, the
				// property access throws inside the try, so the request still ends in the shared
				// error response.
				return Ok(modulo.AlteraRegistroScaServicoEspecificacao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Servico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaServicoEspecificacao(int Empresa, int Servico)
        {
			try
            {
				// Both key parts come from route segments. For example, DELETE ExcluiRegistro/1/25
				// passes Empresa 1 and Servico 25. A non-numeric segment fails int binding and is
				// answered with 400 before this body runs.
				return Ok(modulo.ExcluiRegistroScaServicoEspecificacao(Empresa, Servico));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }
        #region Customizações
        #endregion
    }
}
