/*
 * Exposes HTTP endpoints that list, fetch, create, update and delete PecParametroMovInterna
 * records, and one that triggers a pending-alert message. Each action passes its input straight to
 * a PecParametroMovInternaModulo and returns the result with status 200. All actions share the
 * same failure path: any exception goes to ExceptionManager.RetornaMensagemDeErro, and the
 * ObjectResult it returns supplies both the status code and the body. The only state the actions
 * share is the module instance held by the controller.
 */
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/PecParametroMovInterna")]
    [ApiController]
	public class PecParametroMovInternaController : ControllerBase
	{
		const string rota = "Pecas/PecParametroMovInterna";

		/// <summary>
		/// Created together with the controller rather than injected, so each controller instance
		/// works through its own module.
		/// </summary>
		readonly PecParametroMovInternaModulo modulo = new PecParametroMovInternaModulo();

		[HttpGet("Lista")]
		[ProducesResponseType(200, Type = typeof(List<PecParametroMovInternaModel>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<PecParametroMovInternaModel>> ListaRegistrosPecParametroMovInterna()
		{
			try
			{
				// The false flag is forwarded unchanged, and the full list is returned as the 200
				// body.
				List<PecParametroMovInternaModel> registros = modulo.ObterListaPecParametroMovInterna(false);
				return Ok(registros);
			}
			catch (Exception ex)
			{
				ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// StatusCode on ObjectResult is nullable, so a result without one is reported as
				// 500, which matches the declared error response.
				return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
			}
		}

		/// <summary>
		/// The identifier arrives in the request body as a base model, which is why this read uses
		/// POST instead of GET.
		/// </summary>
		[HttpPost("ObtemRegistro")]
		[ProducesResponseType(200, Type = typeof(PecParametroMovInternaModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<PecParametroMovInternaModel> ObtemRegistroPecParametroMovInterna([FromBody] PecParametroMovInternaBaseModel Identificador)
		{
			try
			{
				PecParametroMovInternaModel registros = modulo.ObterRegistroPecParametroMovInterna(Identificador);
				return Ok(registros);
			}
			catch (Exception ex)
			{
				ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
			}
		}

		[HttpPost("CriaRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> CriaRegistroPecParametroMovInterna([FromBody] PecParametroMovInternaModel Registro)
		{
			try
			{
				string retorno = modulo.CriaRegistroPecParametroMovInterna(Registro);
				return Ok(retorno);
			}
			catch (Exception ex)
			{
				ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
			}
		}

		[HttpPut("AlteraRegistro")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> AlteraRegistroPecParametroMovInterna([FromBody] PecParametroMovInternaEstruturaUpdateModel Registro)
		{
			try
			{
				// The update payload carries both the replacement data and the key of the row to
				// change; the module receives them separately, new data first.
				string retorno = modulo.ManterRegistroPecParametroMovInterna(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);
				return Ok(retorno);
			}
			catch (Exception ex)
			{
				ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
			}
		}

		/// <summary>
		/// Both key parts come from the URL path, so ExcluiRegistro/1/2 deletes Empresa 1, Revenda
		/// 2. Because of [ApiController], a non-integer segment is rejected with 400 before the
		/// action body runs.
		/// </summary>
		[HttpDelete("ExcluiRegistro/{Empresa}/{Revenda}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ExcluiRegistroPecParametroMovInterna([FromRoute] int Empresa, [FromRoute] int Revenda)
		{
			try
			{
				string retorno = modulo.ExcluiRegistroPecParametroMovInterna(Empresa, Revenda);
				return Ok(retorno);
			}
			catch (Exception ex)
			{
				ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
			}
		}

		[HttpPost("MandarMsgAlertaMiPendenteNoMes")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> MandarMsgAlertaMiPendenteNoMes()
		{
			try
			{
				// Takes no input: the module decides what to send, and the string it returns
				// becomes the 200 body.
				string retorno = modulo.MandarMsgAlertaMiPendenteNoMes();
				return Ok(retorno);
			}
			catch (Exception ex)
			{
				ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
			}
		}
	}
}
