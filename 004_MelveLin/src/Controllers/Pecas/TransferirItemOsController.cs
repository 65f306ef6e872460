/*
 * Exposes three POST actions for moving items, each building a new TransferirItemOsModulo and
 * returning its result as a 200 response.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/TransferirItem")]
    [ApiController]
    public class TransferirItemOsController : MelveLinControllerBase<TransferirItemOsController>
    {
        /// <summary>
        /// This action has no try/catch, unlike the other Pecas controllers, so this class does not
        /// map exceptions itself; the HttpPostBeltaro attribute lists 412 as an extra status for
        /// the route.
        /// </summary>
        [HttpPostBeltaro("AbreTelaSecionaItens", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<List<TransferirItemInfo>> AbreTelaSecionaItens(AbreTransferirItemOsRequest request)
        {
            return Ok(new TransferirItemOsModulo().AbreTelaSecionaItens(request));
        }

        [HttpPostBeltaro("ValidaItensSelecionados", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<ValidaItensSelecionadosResult> ValidaItensSelecionados(ValidaItensSelecionadosRequest request)
        {
            return Ok(new TransferirItemOsModulo().ValidaItensSelecionados(request));
        }

        /// <summary>
        /// Lists 208 besides 412 for this action.
        /// </summary>
        [HttpPostBeltaro("TransferirFinal", StatusCodes.Status412PreconditionFailed, StatusCodes.Status208AlreadyReported)]
        public ActionResult<string> TransferirFinal(TransferirFinalRequest request)
        {
            return Ok(new TransferirItemOsModulo().TransferirFinal(request));
        }
    }
}
