/*
 * Routes vehicle financing requests to one financing module for three jobs: computing a factor,
 * searching, and listing finance companies for a select box. Two of the actions answer any failure
 * with a 400 that carries the user message built by the connection singleton. The search instead
 * uses the shared error mapper and its status code, or 500.
 */
using MelveLin.DTO.Requests.Veiculo.Financiamento;
using MelveLin.DTO.Results.Veiculo.Financiamento;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculo/[controller]")]
    [ApiController]
    public class FinanciamentoController : ControllerBase
    {
        private readonly FinanciamentoModulo financiamentoModulo = new FinanciamentoModulo();

        [HttpPost("CalcularFator")]
        public ActionResult<CalcularFatorResult> CalcularFator(CalculaFatorRequest request)
        {
            try
            {
                CalcularFatorResult result = financiamentoModulo.CalcularFator(request);
                return Ok(result);
            }
            catch (Exception e)
            {
                // Every exception, whatever its kind, becomes a 400 here, and no status code from
                // the error mapper is used.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [HttpPost("Procurar")]
        [ProducesResponseType(200, Type = typeof(IList<ProcurarResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<ProcurarResult>> Procurar([FromBody] ProcurarRequest request)
        {
            try
            {
                // This route always passes true as the second argument.
                return Ok(financiamentoModulo.Procurar(request, true));
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [HttpGet("ObterSelectFinanceiras")]
        public ActionResult<FinanceiraItemSelectResult> ObterSelectFinanceiras()
        {
            try
            {
                // The list the module returns is sent as the response body, and failures get the
                // same 400 handling as CalcularFator.
                IList<FinanceiraItemSelectResult> result = financiamentoModulo.ObterFinanceirasSelect();
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

    }
}
