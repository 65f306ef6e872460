/*
 * Adds a GET TipoTransacao action to the partial IVV controller. The action builds a fresh
 * FatTipoTransacaoModulo on every call and returns its transaction-type combo list with 200. It
 * has no local try/catch or request logging, so this code does not handle any exception it raises.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Fabrica.DRARORO;
using MelveLin.DTO.Responses.Fabrica.DRARORO;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Fabrica.DRARORO.Modulos;
using MelveLin.DTO.Interfaces;
using MelveLin.Mobile.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.DRARORO
{
    [Route("Fabrica/DRARORO/IVV")]
    [ApiController]
    public partial class FabricaDraroroRegistroIvvController : MelveLinControllerBase<FabricaDraroroRegistroIvvController>
    {
        [HttpGetBeltaro("TipoTransacao")]
        public ActionResult<List<ComboFatTipoTransacao>> ObterTiposTransacao()
        {
            return Ok(new FatTipoTransacaoModulo().ComboFatTipoTransacao());
        }
    }
}
