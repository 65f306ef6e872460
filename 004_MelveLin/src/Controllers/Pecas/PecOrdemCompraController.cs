/*
 * Exposes one POST action, Pecas/PecOrdemCompra/SelRegistroPecOrdemCompra, that passes the filter
 * model to PecOrdemCompraModulo and returns its SelRegistro result with status 200. Any exception
 * becomes the status code and body from ExceptionManager.RetornaMensagemDeErro, with 500 used when
 * it supplies no code.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/PecOrdemCompra")]
    [ApiController]
    public class PecOrdemCompraController : ControllerBase
    {
        private PecOrdemCompraModulo modulo = new();

        [HttpPost("SelRegistroPecOrdemCompra"), ProducesResponseType(200, Type = typeof(SelRegistro)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroPecOrdemCompra(PecOrdemCompraSelRegistroFiltroModel filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroPecOrdemCompra(filtro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
