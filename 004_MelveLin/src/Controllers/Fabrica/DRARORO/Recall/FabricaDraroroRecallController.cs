/*
 * Offers recall lookup and execution under Fabrica/DRARORO/Recall by forwarding route or body
 * values to one module field and wrapping its answer in 200. Neither action catches exceptions or
 * logs requests itself.
 */
using MelveLin.Application.Fabrica.DRARORO.Modulos;
using MelveLin.DTO.Requests.Fabrica.DRARORO;
using MelveLin.DTO.Responses.Fabrica.DRARORO;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.DRARORO.Recall
{
    [Route("Fabrica/DRARORO/Recall")]
    [ApiController]
    public class FabricaDraroroRecallController : MelveLinControllerBase<FabricaDraroroRecallController>
    {
        private readonly FabricaDRARORORecallApplicationModulo modulo = new FabricaDRARORORecallApplicationModulo();

        [HttpGetBeltaro("{Empresa}/{Revenda}/{Contato}", 412)]
        public ActionResult<FabricaDRARORORecallResponseModel> ObterLista(int Empresa, int Revenda, long Contato)
        {
            // Contato binds as long while Empresa and Revenda bind as int, so only Contato accepts
            // values above the int range.
            return Ok(this.modulo.ObterRecall(Empresa, Revenda, Contato));
        }

        /// <summary>
        /// The empty template posts to the controller root, Fabrica/DRARORO/Recall.
        /// </summary>
        [HttpPostBeltaro("", 412)]
        public ActionResult<string> Realiza(FabricaDRARORORecallRequestModel parametros)
        {
            return Ok(this.modulo.RealizarRecall(parametros));
        }

    }
}
