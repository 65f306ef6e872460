/*
 * Backs a DiasEstoqueTaxaAtendimento spreadsheet: one GET returns default filter values, another
 * GET returns the dealer selection record, and two POST endpoints take filters in the request body
 * and return the generated file model. The defaults come back as the same
 * ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros type the POST endpoints accept, so a client can
 * fetch them, adjust them and post them back. Three endpoints use the module instance held in a
 * field, while the dealer lookup uses GerRevendaModulo. Every endpoint maps exceptions through
 * ExceptionManager.RetornaMensagemDeErro, falling back to 500.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyPlanilhaDiasEstoqueTaxaAtendimentoModel;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using static MelveLin.Fabrica.Selrozo.Modulos.ToyPlanilhaDiasEstoqueTaxaAtendimentoModulo;


namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
	[Route("Fabrica/Selrozo/Relatorios/ToyPlanilhaDiasEstoqueTaxaAtendimento")]
    [ApiController]
    public class ToyPlanilhaDiasEstoqueTaxaAtendimentoController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller. Because ASP.NET Core builds a controller per
        /// request by default, each request gets its own module instance unless controller
        /// activation is changed.
        /// </summary>
        private readonly ToyPlanilhaDiasEstoqueTaxaAtendimentoModulo toyPlanilhaDiasEstoqueTaxaAtendimentoModulo = new ToyPlanilhaDiasEstoqueTaxaAtendimentoModulo();
    
        [HttpGet]
        [Route("ObterParametrosPlanilhaDiasEstoqueTaxaAtendimento")]
        [ProducesResponseType(200, Type = typeof(ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros> ObterParametros()
		{
			try
			{
                return Ok(toyPlanilhaDiasEstoqueTaxaAtendimentoModulo.ObterParametrosDefault());
			}
			catch (Exception ex)
			{
				var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
			}
		}

		[HttpGet]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda()
        {
			try
			{
                var gerRevendaModulo = new GerRevendaModulo();
                // The arguments are fixed, so this endpoint takes no input and performs the same
                // lookup on every call.
                return Ok(gerRevendaModulo.SelRegistroGerRevenda("", false));
			}
			catch (Exception ex)
			{
				var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
			}
        }

		[HttpPost]
        [Route("ObterPlanilhaDiasEstoqueTaxaAtendimentoBase64")]
        [ProducesResponseType(200, Type = typeof(ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo))]
         [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo> ObterPlanilhaDiasEstoqueTaxaAtendimentoBase64([FromBody] ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros)
		{
			try
			{
				// There are no route parameters here. Everything the module uses for this call
				// arrives in filtros, which is bound from the JSON request body.
				return Ok(toyPlanilhaDiasEstoqueTaxaAtendimentoModulo.ObterPlanilhaDiasEstoqueTaxaAtendimentoBase64(filtros));
			}
			catch (Exception ex)
			{
				var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
			}
		}
		[HttpPost]
		[Route("ObterPlanilhaDiasEstoqueTaxaAtendimentoByte")]
		[ProducesResponseType(200, Type = typeof(ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo> ObterPlanilhaDiasEstoqueTaxaAtendimentoByte([FromBody] ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros)
		{
			try
			{
				// Identical to the Base64 endpoint except for the module method called.
				return Ok(toyPlanilhaDiasEstoqueTaxaAtendimentoModulo.ObterPlanilhaDiasEstoqueTaxaAtendimentoByte(filtros));
			}
			catch (Exception ex)
			{
				var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
			}
		}
	}
}
