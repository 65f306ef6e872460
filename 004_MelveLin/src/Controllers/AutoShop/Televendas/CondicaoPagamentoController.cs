/*
 * Serves three POST endpoints directly under Autoshop/Televendas, each passing the body to a
 * TelAtendimentoModulo: reading the payment conditions of an attendance, deleting one, and
 * finishing the attendance. The same DadosIdentificacaoAtendimentoModel identifies the attendance
 * for both reading and finishing. Every action maps exceptions through
 * ExceptionManager.RetornaMensagemDeErro and uses status 500 when it gives no code.
 */
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Televendas;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Televendas
{
    /// <summary>
    /// Controlador para Condição de pagamento do Televendas
    /// </summary>
    [ApiController]
    [Route($"{rota}")]
    public class CondicaoPagamentoController : ControllerBase
    {
        /// <summary>
        /// A shorter prefix than the workshop controller, so these routes sit one level higher, for
        /// example POST Autoshop/Televendas/FinalizarAtendimento.
        /// </summary>
        private const string rota = "Autoshop/Televendas";
        private readonly TelAtendimentoModulo modulo = new TelAtendimentoModulo();

        #region Serviços

        /// <summary>
        /// The action is named ObterPecas but is reached through the ObterCondicoesPagamento route;
        /// the method name plays no part in the URL.
        /// </summary>
        [HttpPost]
        [Route("ObterCondicoesPagamento")]
        [ProducesResponseType(typeof(InformacoesPagamentoPecPecaBalcaoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesPagamentoResult> ObterPecas(DadosIdentificacaoAtendimentoModel atendimento)
        {
            try
            {
                return Ok(modulo.ObterCondicoesPagamento(atendimento));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion

        #region Manutenções
        /// <summary>
        /// Takes the same ExcluirItemOrcamentoRequest as the part and service deletions, here
        /// passed to ExcluirCondicaoPagamento.
        /// </summary>
        [HttpPost]
        [Route("ExcluirCondicaoPagamento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirCondicaoPagamento(ExcluirItemOrcamentoRequest request)
        {
            try
            {
                return Ok(modulo.ExcluirCondicaoPagamento(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion

        #region Finalizar
        /// <summary>
        /// Whatever the module returns is sent as the 200 body; the declared type for that body is
        /// RetornoWhatsAppModel.
        /// </summary>
        [HttpPost]
        [Route("FinalizarAtendimento")]
        [ProducesResponseType(typeof(RetornoWhatsAppModel), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RetornoWhatsAppModel> FinalizarAtendimento(DadosIdentificacaoAtendimentoModel atendimento)
        {
            try
            {

                return Ok(modulo.FinalizarAtendimento(atendimento));
            }
            catch (Exception exception)
            {
                // As in every catch here, a null status code becomes 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion
    }
}
