/*
 * Endpoints for cancelling workshop services: visible-input settings per user, a search for
 * cancellable services, a validity-date change, the cancellation itself and a PDF printout of the
 * search. Two endpoints call static CancelamentoOficinaModulo methods, while the other three
 * create a fresh instance per request, so no module state carries between calls. Every failure
 * goes through ExceptionManager.RetornaMensagemDeErro, which chooses status and body, with 500
 * when it leaves the status empty.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    public partial class CancelamentoAtendimentoController
    {
        [AcceptVerbs("GET")]
        [Route("CancelamentoOficinaInputVisiveis/{usuario}")]
        [ProducesResponseType(typeof(CancelamentoOficinaInputVisiveisModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<CancelamentoOficinaInputVisiveisModel> CancelamentoOficinaInputVisiveis(int usuario)
        {
            try
            {
                // Static call keyed only by the user code; no company or branch takes part in
                // choosing the visible inputs.
                var result = CancelamentoOficinaModulo.CancelamentoOficinaInputVisiveis(usuario);

                return Ok(result);
            }
            catch (System.Exception ex)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConsultaAtendimentoCancelamento")]
        [ProducesResponseType(typeof(List<ConsultaAtendimentoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaAtendimentoModel>> ConsultaAtendimentoCancelamento(ConsultaAtendimentoCancelamentoRequest request)
        {
            try
            {
                // The request comes from the POST body. ImprimirAtendimento takes the same request
                // type, so a search and its printout use identical criteria.
                var result = new CancelamentoOficinaModulo().ConsultaAtendimentoCancelamento(request);

                return Ok(result);
            }
            catch (System.Exception ex)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraDataValidade")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraDataValidade(AlteraDataValidadeRequest request)
        {
            try
            {
                // A static call with no return value: reaching the next line means the module
                // accepted the change without throwing.
                CancelamentoOficinaModulo.AlteraDataValidade(request);

                // The success text is built from a fixed label: "{0} alterado com sucesso!" with
                // "Data de validade" gives "Data de validade alterado com sucesso!".
                return Ok(string.Format("{0} alterado com sucesso!", "Data de validade"));
            }
            catch (System.Exception ex)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("RealizaCancelamentoAtendimento")]
        [ProducesResponseType(typeof(RealizaCancelamentoAtendimentoResult), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RealizaCancelamentoAtendimentoResult> RealizaCancelamentoAtendimento(RealizaCancelamentoAtendimentoRequest request)
        {
            try
            {
                // Returns 200 with the module's result. The declared 208 confirmation reply can
                // only come from the status the catch block maps from an exception.
                var result = new CancelamentoOficinaModulo().RealizaCancelamentoAtendimento(request);

                return Ok(result);
            }
            catch (System.Exception ex)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ImprimirAtendimento")]
        [ProducesResponseType(typeof(byte[]), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<byte[]> ImprimirAtendimento(ConsultaAtendimentoCancelamentoRequest request)
        {
            try
            {
                var modulo = new CancelamentoOficinaModulo();

                // Giving File a download name sends the bytes as application/pdf with an
                // attachment Content-Disposition named ImprimirAtendimento.pdf, instead of
                // serializing the byte[] as JSON.
                return File(modulo.ImprimirAtendimento(request), "application/pdf", "ImprimirAtendimento.pdf");
            }
            catch (System.Exception ex)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }
    }
}
