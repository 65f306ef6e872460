/*
 * Serves parameter endpoints under Pecas/ParametrosDMS. They update the parameters, list Empresas
 * through the revenda module, and report whether a given Empresa and Revenda uses more than one
 * tributação. Parameter work goes to PecParametrosDMSModulo and the listing goes to
 * GerRevendaModulo, and both modules are created with the controller. Each action returns its
 * module's result with 200 and sends any exception through ExceptionManager.RetornaMensagemDeErro,
 * using 500 when the returned ObjectResult has no status code.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/ParametrosDMS")]
    [ApiController]
    public class PecParametrosDMSController : ControllerBase
    {
        const string rota = "Pecas/ParametrosDMS";

        readonly PecParametrosDMSModulo modulo = new PecParametrosDMSModulo();
        readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

        [HttpPut("Alterar")]
        [ProducesResponseType(200, Type = typeof(PecParametrosDMSModel))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecParametrosDMSModel> AlterarParametrosConfiguracaoAutoshop([FromBody] PecParametrosDMSModelRequest parametros)
        {
            try
            {
                // The whole request model is handed to the module, and the module's return value
                // is sent back unchanged.
                return Ok(modulo.AlterarParametrosPecasDMS(parametros));
            }
            catch (Exception ex)
            {
                ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
        #region Listagem Genérica
        /// <summary>
        /// The request body binds to a GerRevendaModulo instance, which then serves directly as the
        /// filter for the lookup.
        /// </summary>
        [HttpPost("ObterEmpresas")]
        [ProducesResponseType(200, Type = typeof(PecParametrosDMSModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecParametrosDMSModel> ObterEmpresas([FromBody] MelveLin.Geral.Modulos.GerRevendaModulo pFiltro)
        {
            try
            {
                // The bound filter is forwarded with the fixed arguments 3 and true;
                // SelRegistroGerRevenda defines what they select.
                return Ok(gerRevendaModulo.SelRegistroGerRevenda(pFiltro, 3, true));
            }
            catch (Exception ex)
            {
                ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
        #endregion
        #region Usa mais de uma tributação
        [HttpPost("UsaMaisDeUmaTributacao")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> UsaMaisDeUmaTributacao([FromBody] PecParametrosDMSMaisTributacoesModel parametros)
        {
            try
            {
                // Only Empresa and Revenda are read from the body model, and the boolean answer is
                // returned as the 200 body.
                return Ok(modulo.UsaMaisDeUmaTributacao(parametros.Empresa, parametros.Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
        #endregion
    }
}
