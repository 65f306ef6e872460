/*
 * Lets a client find vehicle notes by filter and then move a note to another Revenda. Both actions
 * delegate to the same VeiAlteraRevendaEntradaModulo field. ASP.NET Core creates a controller per
 * request, so that module instance lives only for one call. Errors are turned by ExceptionManager
 * into a status code and body, with 500 as the default.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    
    [ApiController]
    [Route("Veiculos/VeiAlteraRevendaEntrada")]
    public class VeiAlteraRevendaEntradaController : ControllerBase
    {
        private readonly VeiAlteraRevendaEntradaModulo _modulo = new VeiAlteraRevendaEntradaModulo();
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();

        [HttpPost("BuscaNotaVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<ResultadoNotaVei>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<List<ResultadoNotaVei>> BuscaNotaVeiculo(AlteraRevendaFiltro pFiltro)
        {
            try
            {
                return Ok(_modulo.BuscaNotaVeiculo(pFiltro));
            }
            catch (Exception e)
            {
                var erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPut("AtualizaRevendaNotaVei/{usuario}/{NovaRevenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult AtualizaRevendaNotaVei(VeiAlteraRevendaEntradaModel pItem, int usuario, int NovaRevenda)
        {
            try
            {
                // The module takes NovaRevenda before usuario, which is the reverse of the route
                // order. It also receives a new OfiFichaSeguimentoModulo instance created just for
                // this call.
                _modulo.AtualizaRevendaNotaVei(pItem, NovaRevenda, usuario, new OfiFichaSeguimentoModulo());

                // The fixed confirmation text is returned only when the update call finishes
                // without throwing.
                return Ok("Revenda atualizada com sucesso");
            }
            catch (Exception e)
            {
                var erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
