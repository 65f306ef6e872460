/*
 * Serves the delivery step of the service flow: one endpoint returns delivery data for a posted
 * filter and another saves changes to it, each through a new EntregaModulo.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [ApiController]
    [Route("FluxoAtendimento/Entrega")]
    public class EntregaController : ControllerBase
    {
        private const string rota = "FluxoAtendimento/Entrega";

        #region ObterDadosEntrega
        [HttpPost]
        [Route("ObterDadosEntrega")]
        [SwaggerRequestExample(typeof(FiltroEntregaModel), typeof(FiltroEntregaModelExample))]
        public ActionResult<EntregaModel> ObterDadosEntrega(FiltroEntregaModel pFiltro)
        {
            try
            {

                EntregaModulo modulo = new EntregaModulo();
                return Ok(modulo.ObterDadosEntrega(pFiltro));
            }
            catch (Exception Ex) { return StatusCode(400, Ex.Message); }
        }

        [HttpPost]
        [Route("AtualizaDadosEntrega")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaDadosEntrega(AtualizaEntregaModel pFiltro)
        {
            try
            {
                string msg = "Entrega";

                new EntregaModulo().AtualizaDadosEntrega(pFiltro);

                // With msg set to "Entrega", the response reads "Entrega alterado com sucesso!".
                return Ok(string.Format("{0} alterado com sucesso!", msg));
            }
            catch (Exception Ex)
            {
                // This msg is declared inside the catch block, so it is a different variable from
                // the success-text msg above.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion
    }
}
