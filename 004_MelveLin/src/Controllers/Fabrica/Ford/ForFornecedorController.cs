/*
 * Exposes one POST endpoint that passes the posted filter model to
 * ForFornecedorModulo.SelRegistroForFornecedor and returns the resulting SelRegistro with 200.
 * Exceptions are mapped by ExceptionManager to the error's own status code, or to 500 when it has
 * none.
 */
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Ford
{
	[Route("Fabrica/Ford")]
	[ApiController]
	public class ForFornecedorController : ControllerBase
	{
		/// <summary>
		/// Created together with the controller and used by its only action; nothing in this class
		/// replaces or resets it.
		/// </summary>
		private ForFornecedorModulo modulo = new ForFornecedorModulo();

		/// <summary>
		/// Retorna SelRegistro para SelFornecedor Ford
		/// </summary>
		[HttpPost("SelRegistroForFornecedor")]
		[ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
		public ActionResult<SelRegistro> SelRegistroForFornecedor(SelRegistroForFornecedorModel pFiltro)
		{
			try
			{
				return Ok(modulo.SelRegistroForFornecedor(pFiltro));
			}
			catch (System.Exception ex)
			{
				var objBeltaroErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(objBeltaroErro.StatusCode ?? StatusCodes.Status500InternalServerError, objBeltaroErro.Value);
			}
		}


	}
}
