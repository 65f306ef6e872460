/*
 * Handles issued receipts. A POST to the base route queries them with body filters, and a path key
 * of empresa, revenda and recibo reads or deletes a single receipt. The work goes to a
 * VeiRecibosEmitidosModulo field, while the Situacao action reuses VeiPropostaModulo's proposal
 * situation list. Any exception becomes a response through ExceptionManager.RetornaMensagemDeErro,
 * with 500 when no status code is supplied.
 */
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    [Route("Veiculos/Atendimento/Proposta/RecibosEmitidos")]
    [ApiController]
    public class VeiRecibosEmitidosController : ControllerBase
    {
        /// <summary>
        /// Duplicates the class route text; editing the attribute does not update this constant.
        /// </summary>
        private const string rota = "Veiculos/Atendimento/Proposta/RecibosEmitidos";

        private readonly VeiRecibosEmitidosModulo modulo = new VeiRecibosEmitidosModulo();

        /// <summary>
        /// With no template, this action answers POST on the controller's base route itself.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<VeiRecibosEmitidosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiRecibosEmitidosModel>> ConsultaRecibosEmitidos(VeiParametrosRecibosEmitidosModel parametros)
        {
            try
            {
                return Ok(modulo.ConsultaRecibosEmitidos(parametros));
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        /// <summary>
        /// GET and DELETE share this three-segment template and differ only by verb. Situacao is a
        /// single segment, so it never matches here.
        /// </summary>
        [HttpGet("{empresa}/{revenda}/{recibo}")]
        [ProducesResponseType(200, Type = typeof(VeiRecibosEmitidosModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiRecibosEmitidosModel> ConsultaReciboEmitido(int empresa, int revenda, int recibo)
        {
            try
            {
                return Ok(modulo.ConsultaReciboEmitido(empresa, revenda, recibo));
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        /// <summary>
        /// Uses the same three-part key as the read action, in the same order.
        /// </summary>
        [HttpDelete("{empresa}/{revenda}/{recibo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiReciboEmitido(int empresa, int revenda, int recibo)
        {
            try
            {
                modulo.ExcluiReciboEmitido(empresa, revenda, recibo);
                // Returns an empty 200 once the module call finishes; a missing receipt or refused
                // deletion shows only if the module throws.
                return Ok();
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        [HttpGet("Situacao")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectAux>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectAux>> ObterListaReciboEmitidoSituacao()
        {
            try
            {
                // Serves the same proposal situation list as the other receipt routes, so changing
                // that list changes all of them.
                return Ok(new VeiPropostaModulo().ObterListaDescricaoPropostaSituacao());
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }
    }
}
