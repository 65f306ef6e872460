/*
 * Exposes two POST endpoints under Pecas/VendaPerdida that pass the request straight to a module
 * and wrap any thrown exception into an HTTP response. Selection returns the module's SelRegistro,
 * while verification answers an empty 200 when the module returns normally, so a rejected reason
 * can only surface as an exception.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/VendaPerdida")]
    [ApiController]
    public class IncluiVendaPerdidaController : ControllerBase
    {
        /// <summary>
        /// The route segment is built with nameof, so renaming this method also changes the URL
        /// clients post to.
        /// </summary>
        [HttpPost]
        [Route(nameof(SelRegistroVendaPerdidaMotivo))]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendaPerdidaMotivo(SelRegistroVendaPerdidaMotivoRequest request)
        {
            try
            {
                return Ok(GerMotivoModulo.SelRegistroVendaPerdidaMotivo(request, new PecParametroModulo(), false));
            }
            catch (Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable; when the exception manager leaves it unset, the response
                // falls back to 500 with its Value as body.
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [HttpPost]
        [Route(nameof(VerificaMotivoSelecionado))]
        [ProducesResponseType(200)]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult VerificaMotivoSelecionado(VerificaMotivoSelecionadoRequest request)
        {
            try
            {
                new PecVendaPerdidaModulo().VerificaMotivoSelecionado(request);
                return Ok();
            }
            catch (Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }
    }
}
