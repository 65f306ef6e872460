/*
 * Exposes one POST endpoint that returns a cash balance computed by FechamentoCaixaModulo, and
 * turns any exception into the mapped status or 500.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Financeiro.CaixaBancos
{
    [Route(rota)]
    [ApiController]
    public class FechamentoCaixaController : Controller
    {
        private const string rota = "Financeiro/CaixaBancos/FechamentoCaixa";
        /// <summary>
        /// Created with the controller, so each request gets its own module.
        /// </summary>
        private readonly FechamentoCaixaModulo modulo = new();

        [AcceptVerbs("POST")]
        [Route("BuscaSaldoCaixa")]
        [ProducesResponseType(200, Type = typeof(ConciliacaoExtratoBancarioUploadResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaSaldoCaixa(ConciliacaoExtratoBancarioUploadRequest arquivo)
        {
            try
            {
                // The module call receives the constants 1, 1 and 101 and DateTime.Now, which is
                // the server's local clock at the moment the request is handled.
                var resultado = modulo.BuscaSaldoCaixa(1, 1, 101, DateTime.Now);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the mapper falls back to 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
