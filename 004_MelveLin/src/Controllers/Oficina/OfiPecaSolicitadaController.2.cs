/*
 * Exposes workshop part-request operations as HTTP POST endpoints that each build a new
 * AtendimentoOficinaModulo per call and hand the request body straight to one of its methods. No
 * state is shared between actions or requests, since every call creates its own module instance.
 * Most actions wrap the call in the same try/catch: success yields 200 with the module's return
 * value, and any exception is turned by ExceptionManager.RetornaMensagemDeErro into a status code
 * and body. The PDF action returns file bytes instead of a JSON result, and the delete action has
 * no catch of its own.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Aplicacao.Controllers;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    public partial class OfiPecaSolicitadaController
    {
        /// <summary>
        /// The declared 208 and 412 responses cannot come from the try path, which only returns Ok;
        /// they can only reach the client through the status code that RetornaMensagemDeErro
        /// assigns in the catch block.
        /// </summary>
        [HttpPost("AtualizarPrecoUnitario")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AtualizarPrecoUnitarioResult))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AtualizarPrecoUnitarioResult> AtualizarPrecoUnitario(AtualizarPrecoUnitarioRequest request)
        {
            try
            {
                // A fresh module per request means nothing computed here survives to the next
                // call.
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.AtualizarPrecoUnitario(request));
            }
            catch (Exception ex)
            {
                // Every exception type is caught here, so the client sees whatever status and
                // payload the exception manager maps it to rather than an unhandled error.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapper supplies no status code, the response falls back to 500; for
                // example, a null StatusCode with a message value returns 500 carrying that
                // message.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Shares its result type and response contract with AtualizarPrecoUnitario but takes its
        /// own request type and calls a different module method.
        /// </summary>
        [HttpPost("AlterarPrecoUnitarioPeca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AtualizarPrecoUnitarioResult))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AtualizarPrecoUnitarioResult> AlterarPrecoUnitarioPeca(AlterarPrecoUnitarioPecaRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.AlterarPrecoUnitarioPeca(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same fallback as the other actions: a missing status code becomes 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("RentabilidadeIndividual")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RentabilidadeInfoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RentabilidadeInfoModel> RentabilidadeIndividual(CalculaRentabilidadeRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                // The two profitability routes run the same module method and differ only in this
                // first character argument, 'I' here and 'G' in RentabilidadeGrupo.
                return Ok(modulo.CalculaRentabilidade('I', request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("RentabilidadeGrupo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RentabilidadeInfoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RentabilidadeInfoModel> RentabilidadeGrupo(CalculaRentabilidadeRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                // Passing 'G' instead of 'I' is the only thing that separates this endpoint from
                // RentabilidadeIndividual.
                return Ok(modulo.CalculaRentabilidade('G', request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("DetalhesPecas")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(DetalhePecaOSResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DetalhePecaOSResult> DetalhesPecas(DetalhePecaOsRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                // The module result is passed through unchanged as the 200 body.
                return Ok(modulo.DetalhesPecas(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("AbreTransferirItemOs")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AbreTransferirItemOsRequest))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AbreTransferirItemOsRequest> AbreTransferirItemOs(AbreTransferirItemOsRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                // Whatever object the module returns becomes the 200 body; this action adds no
                // shaping of its own.
                return Ok(modulo.AbreTransferirItemOs(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ImprimirRelacaoPeca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(byte[]))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirRelacaoPeca(ImprimirRelacaoPecaRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                // File wraps the module's byte array as an application/pdf download named
                // ImprimirRelacaoPeca.pdf, so success is a file response rather than a JSON
                // result.
                return File(modulo.ImprimirRelacaoPeca(request), "application/pdf", "ImprimirRelacaoPeca.pdf");
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // Errors still come back through the exception manager mapping, not as a file.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MelveLin.Infra.Atributos.HttpPostBeltaroAttribute("ExcluirPecaOsRequisicao", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> ExcluirPecaOsRequisicao(ExcluirPecaOsRequisicaoRequest request)
        {
            // There is no try/catch here, so any exception from the module leaves this method
            // unhandled by the controller, unlike every other action in this file.
            return Ok(new AtendimentoOficinaModulo().ExcluirPecaOsRequisicao(request));
        }
    }
}
