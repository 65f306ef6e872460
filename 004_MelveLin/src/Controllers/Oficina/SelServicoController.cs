/*
 * Exposes four POST endpoints under Oficina/SelServico that validate, pre-select, remove and
 * select a service. Each one hands its whole request to a new SelServicoModulo and returns the
 * module's result as 200. No state is kept between calls, because every action builds its own
 * module. Any exception is turned into a response by ExceptionManager.RetornaMensagemDeErro: its
 * status code is used when present and 500 otherwise, and its Value becomes the body.
 */
using System;
using MelveLin.DTO.Interfaces.Fabrica.Scania;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// With ApiController, the complex request parameters of these actions bind from the JSON body,
    /// and a model-validation failure returns 400 before the action runs.
    /// </summary>
    [Route("Oficina/SelServico")]
    [ApiController]
    public class SelServicoController : ControllerBase
    {
        #region Endpoints

        [HttpPost("ValidaDadosServico")]
        [ProducesResponseType(typeof(ValidaDadosServicoResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ValidaDadosServicoResult> ValidaDadosServico(ValidaDadosServicoRequest request)
        {
            try
            {
                var modulo = new SelServicoModulo();

                return Ok(modulo.ValidaDadosServico(request));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                // Only a null status falls back to 500; any non-null code the mapper returns, such
                // as 412, is sent unchanged.
                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// A 208 response with a confirmation model is declared, but this method returns only 200
        /// from the module or the status chosen in the catch block, so a 208 can come only from the
        /// exception mapping.
        /// </summary>
        [HttpPost("PreSelecionaServico")]
        [ProducesResponseType(typeof(PreSelecionaServicoResult), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<PreSelecionaServicoResult> PreSelecionaServico(PreSelecionaServicoRequest request)
        {
            try
            {
                var modulo = new SelServicoModulo();

                return Ok(modulo.PreSelecionaServico(request));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        [HttpPost("RemoverServico")]
        [ProducesResponseType(typeof(RemoverServicoResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RemoverServicoResult> RemoverServico(RemoverServicoRequest request)
        {
            try
            {
                var modulo = new SelServicoModulo();

                return Ok(modulo.RemoverServico(request));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        [HttpPost("SelecionaServico")]
        [ProducesResponseType(typeof(SelecionaServicoResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelecionaServicoResult> SelecionaServico(SelecionaServicoRequest request)
        {
            try
            {
                var modulo = new SelServicoModulo();

                // Unlike the other actions, the selection step is handed its collaborators: a
                // ScaOsEnviarService, a PecKitServicoModulo and a PecPecasKitModulo, each newly
                // constructed for this request.
                return Ok(modulo.SelecionaServico(request, new Application.Fabrica.Scania.Services.ScaOsEnviarService(), new PecKitServicoModulo(), new PecPecasKitModulo()));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        #endregion
    }
}
