/*
 * Exposes a POST endpoint that looks up seller records by passing the request to
 * FatVendedorModulo.SelRegistroVendedor with a fixed type code and a true flag, then returns the
 * result as 200 or any exception mapped by ExceptionManager into an error response.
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
    [Route("Oficina/CancelamentoAtendimento")]
    [ApiController]
    public partial class CancelamentoAtendimentoController : ControllerBase
    {
        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroVendedorModel request)
        {
            try
            {
                // The type code is fixed here, not taken from the request, so every call selects
                // with the same type.
                var tipoSelRegistroContratoVenda = 7;
                var result = FatVendedorModulo.SelRegistroVendedor(request, tipoSelRegistroContratoVenda, true);

                return Ok(result);
            }
            catch (System.Exception ex)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped error has no status code, the response falls back to 500, which
                // matches the declared error response.
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }
    }
}
