/*
 * Updates pending-part data under Oficina/PecaPendente. One action updates item status for an
 * orçamento; the other updates the supplying source. Both pass the posted request to the same
 * OfiPecaPendenteModulo field. When no exception escapes, they return a fixed success message.
 * Otherwise they convert the exception through ExceptionManager.RetornaMensagemDeErro, with 500 as
 * the fallback status.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/PecaPendente")]
    [ApiController]
    public class OfiPecaPendenteController : ControllerBase
    {
        /// <summary>
        /// The field has no access modifier, so it is private. It is built once per controller
        /// instance and shared by both actions.
        /// </summary>
        OfiPecaPendenteModulo ofiPecaPendenteModulo = new OfiPecaPendenteModulo();

        /// <summary>
        /// Atualiza todos os itens do orçamento, caso tenha sido gerado pedido pendente
        /// </summary>
        /// <param name="ofiPecaPendenteStatus">Empresa, Revenda, Orçamento, Usuario</param>

        [HttpPost]
        [Route("AtualizaStatus")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaStatus(OfiPecaPendenteStatus ofiPecaPendenteStatus)
        {
            try
            {
                // Nothing is returned from this call. Success is signalled only by the absence of
                // an exception, after which the fixed message is sent.
                ofiPecaPendenteModulo.AtualizaStatus(ofiPecaPendenteStatus);
                return Ok("Status de Item Pendente atualizado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
        [HttpPost]
        [Route("AtualizaFonteFornecedora")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaFonteFornecedora(OfiPecaPendenteFonteRequest request)
        {
            try
            {
                // As with AtualizaStatus, the confirmation text is returned only if the module
                // call completes without throwing.
                ofiPecaPendenteModulo.AtualizaFonteFornecedora(request);
                return Ok("Fonte Fornecedora atualizada com sucesso!");
            }
            catch (Exception ex)
            {
                // The error model's status is used when it is set, and 500 is used otherwise.
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
    }
}
