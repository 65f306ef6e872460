/*
 * Handles replacement-periodicity records for fleets through one OfiTrocaFrotaModulo. It offers a
 * listing, a visibility query per empresa and revenda, insert, a filtered register selection,
 * update and delete by a string id. Every action wraps its single module call in a try; on any
 * exception it sends the status and value produced by ExceptionManager.RetornaMensagemDeErro,
 * falling back to 500 when no status is set. The ProducesResponseType attributes document 208,
 * 412, 500 and 503 as the non-200 responses clients should expect.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/Frotas/PeriodicidadeTroca")]
    [ApiController]
    public class OfiTrocaFrotaController : ControllerBase
    {
        /// <summary>
        /// Each request gets its own module instance, because controllers are built per request by
        /// default. No other fields exist, so nothing persists between calls in this class.
        /// </summary>
        OfiTrocaFrotaModulo modulo = new OfiTrocaFrotaModulo();

        [AcceptVerbs("GET")]
        [Route("SelecionarOfiTrocaFrota")]
        [ProducesResponseType(typeof(OfiTrocaFrotaModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]

        public ActionResult<OfiTrocaFrotaModel> SelecionarOfiTrocaFrota()
        {
            try
            {
                // No parameters reach the module here. The result of GetOfiTrocaFrotas is wrapped
                // in Ok exactly as returned.
                return Ok(modulo.GetOfiTrocaFrotas());
            }
            catch (Exception ex)
            {
                var teste = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // When the helper sets a status such as 503, that code is sent with its Value;
                // when StatusCode is null, the ?? yields 500.
                return StatusCode(teste.StatusCode ?? 500, teste.Value);

            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(Object), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]

        public ActionResult<Object> ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                // The module builds the whole body as an object. The action only wraps it, so the
                // client sees whatever shape the module returns.
                return Ok(modulo.ObterInputVisiveis(empresa, revenda));
            }
            catch (Exception ex)
            {
                var teste = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(teste.StatusCode ?? 500, teste.Value);

            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirOfiTrocaFrota")]
        [ProducesResponseType(typeof(OfiTrocaFrotaModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]

        public ActionResult<string> InserirOfiTrocaFrota(OfiTrocaFrotaModel dadosOrigem)
        {
            try
            {
                // The success text is sent only if SetOfiTrocaFrotas returns normally. Format then
                // yields "Periodicidade inserido(a) com sucesso!".
                modulo.SetOfiTrocaFrotas(dadosOrigem);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Periodicidade"));
            }
            catch (Exception ex)
            {
                var teste = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(teste.StatusCode ?? 500, teste.Value);

            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroOfiTrocaFrota")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]

        public ActionResult<Utils.CNPComponentes.SelRegistro> GetSelRegistroOfiTrocaFrota(OfiTrocaFrotaModulo pFiltro)
        {
            try
            {
                // The posted body binds to the module type itself and is passed as the filter,
                // together with a constant false second argument.
                return Ok(modulo.SelRegistroOfiTrocaFrota(pFiltro, false));
            }
            catch (Exception ex)
            {
                var teste = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(teste.StatusCode ?? 500, teste.Value);

            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarOfiTrocaFrota/{idTroca}")]
        [ProducesResponseType(typeof(OfiTrocaFrotaModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]

        public ActionResult<string> AlterarOfiTrocaFrota(OfiTrocaFrotaModel dadosOrigem, string idTroca)
        {
            try
            {
                // idTroca arrives as a route string and is passed on unchanged, so any parsing or
                // format rule is applied inside the module.
                modulo.PutOfiTrocaFrotas(dadosOrigem, idTroca);

                return Ok(string.Format("{0} alterado com sucesso!", "Periodicidade"));
            }
            catch (Exception ex)
            {
                var teste = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(teste.StatusCode ?? 500, teste.Value);

            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarOfiTrocaFrota/{idTroca}")]
        [ProducesResponseType(typeof(OfiTrocaFrotaModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]

        public ActionResult<string> DeletarOfiTrocaFrota(string idTroca)
        {
            try
            {
                // The route string goes straight to the module. If DeleteOfiTrocaFrotas throws,
                // the mapped error response is sent instead of the success text.
                modulo.DeleteOfiTrocaFrotas(idTroca);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Periodicidade"));
            }
            catch (Exception ex)
            {
                var teste = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(teste.StatusCode ?? 500, teste.Value);

            }
        }


    }
}
