/*
 * Exposes one POST endpoint that turns an ImprimirPedidoEspecialRequest into a downloadable PDF.
 * OficinaPedidoEspecialModulo produces the bytes. Any exception is passed to the shared exception
 * manager, which supplies the status code and body.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/AtendimentoOficina/PedidoEspecial")]
    [ApiController]
    public class OficinaPedidoEspecialController : ControllerBase
    {
        [HttpPost]
        [Route("ImprimirPedidoEspecial")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(byte[]))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirPedidoEspecial(ImprimirPedidoEspecialRequest request)
        {
            try
            {
                return File(
                    new OficinaPedidoEspecialModulo().ImprimirPedidoEspecial(request),
                    "application/pdf",
                    "PedidoEspecial.pdf"
                );
            }
            catch (Exception erro)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // If the manager's result has no status code, 500 is used, matching the declared
                // error response.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
