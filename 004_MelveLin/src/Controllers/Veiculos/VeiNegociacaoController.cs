/*
 * Exposes one GET endpoint that passes four integer route values to a new VeiNegociacaoModulo and
 * returns its GetNegociacaoProposta result as 200, or a 400 built from the exception message.
 */
using System;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route("Negociacao")]
    public class VeiNegociacaoController : ControllerBase
    {
        [HttpGet("GetNegociacaoProposta/{Empresa}/{Revenda}/{Proposta}/{Negociacao}")]
        public ActionResult<VeiNegociacaoPropostaModel> GetNegociacaoProposta(int Empresa, int Revenda, int Proposta, int Negociacao)
        {
            try
            {
                return Ok(new VeiNegociacaoModulo().GetNegociacaoProposta(Empresa, Revenda, Proposta, Negociacao));
            }
            catch (Exception e)
            {
                // Only e.Message reaches the warning formatter, so the exception type and stack
                // trace are not part of the 400 body.
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(e.Message));
            }
        }
    }
}
