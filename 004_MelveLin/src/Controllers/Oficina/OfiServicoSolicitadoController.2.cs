/*
 * Adds workshop service endpoints that each delegate to a new AtendimentoOficinaModulo: saving a
 * cancellation motivo, opening and saving the third-party requisition screen, and AlterarServico.
 * No request logging is done here. Every failure is mapped through RetornaMensagemDeErro to its
 * status code and value, and GetValueOrDefault(500) supplies 500 when the status is null.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Geral.Modulo;

namespace MelveLin.Controllers.Oficina
{
    public partial class OfiServicoSolicitadoController
    {
        /// <summary>
        /// Declares two failure responses: 412 with a string body and 500 with the exception model.
        /// Which one is sent depends on the error result built in the catch block.
        /// </summary>
        [HttpPost("SalvaMotivoServicoCancelado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(void))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult SalvaMotivoServicoCancelado(SalvaMotivoCancelamentoServicoRequest request)
        {
            try
            {
                // The module returns nothing, so the response is an empty 200.
                new AtendimentoOficinaModulo().SalvaMotivoServicoCancelado(request);
                return Ok();
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) gives the same result as ?? 500: the error status when it
                // is set, otherwise 500.
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Loads the data for the third-party service requisition screen from the posted request.
        /// </summary>
        [HttpPost("AbreTelaRequisicaoServicoTerceiro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(TelaRequisicaoServicoTerceiroRequest))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<TelaRequisicaoServicoTerceiroRequest> AbreTelaRequisicaoServicoTerceiro(AbreTelaRequisicaoServicoTerceiroRequest request)
        {
            try
            {
                // The declared 200 type is a request model, so the screen data sent back has the
                // same shape that clients later submit.
                return Ok(new AtendimentoOficinaModulo().AbreTelaRequisicaoServicoTerceiro(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Uses the same error mapping as above; exceptions thrown while building the
                // screen data end up here.
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Saves the third-party requisition screen, which is posted as a
        /// ConsultaRequisicaoTerceiroResult.
        /// </summary>
        [HttpPost("SalvaTelaRequisicaoTerceiro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> SalvaTelaRequisicaoTerceiro(ConsultaRequisicaoTerceiroResult request)
        {
            try
            {
                // The save takes the requisition result model as its input, and the 200 body is
                // the module's returned string.
                return Ok(new AtendimentoOficinaModulo().SalvaTelaRequisicaoTerceiro(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Uses the same error mapping: the error result's status, or 500 if it has none,
                // with its Value as the body.
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// HttpPost and Route are both applied, so the action answers POST on the AlterarServico
        /// path under the controller's route.
        /// </summary>
        [HttpPost]
        [Route("AlterarServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AlterarServicoResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<AlterarServicoResult> AlterarServico(AlterarServicoRequest request)
        {
            try
            {
                // This step returns an AlterarServicoResult for the client. The change itself is
                // applied by RealizaAlterarServico below, which is a separate request.
                return Ok(new AtendimentoOficinaModulo().AlterarServico(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Any exception from AlterarServico maps to the error result's status, or 500,
                // with its Value as the body.
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }
    }
}
