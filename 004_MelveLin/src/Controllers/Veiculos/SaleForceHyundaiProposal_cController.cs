/*
 * Exposes two Salesforce proposal endpoints under Veiculos/PropostaSalesForce: a PATCH that sends
 * a proposal and a GET that fetches one. Both actions build a fresh
 * SaleForceHyundaiProposal_cModulo from the Empresa and Revenda headers, so nothing is kept
 * between requests. Each returns the module's result with 200. Any exception is mapped by
 * ExceptionManager into a status code and body.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using APISalesForceHyundaiProposal_CModulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Veiculos
{
    
    [ApiController]
    [Route("Veiculos/PropostaSalesForce")]
    public class SaleForceHyundaiProposal_cController : ControllerBase
    {
        [AcceptVerbs("PATCH")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500)]
        [Route("EnviarProposta")]
        public ActionResult EnviarProposta(
            [FromHeader] string TokenSalesForce,
            [FromHeader] string idproposta,
            [FromHeader] string Empresa,
            [FromHeader] string Revenda
        )
        {
            try
            {
                SaleForceHyundaiProposal_cModulo _SFproposta = new SaleForceHyundaiProposal_cModulo(Empresa, Revenda);
                // The token is passed before the proposal id here, while BuscarPropostaAPI takes
                // the id first, so the argument order must not be copied between the two calls.
                return Ok(_SFproposta.EnviarPropostaAPI(TokenSalesForce, idproposta));
            }
            catch (Exception ex)
            {
                var erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped error carries no status code, the response falls back to 500.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500)]
        [Route("BuscarProposta")]
        public ActionResult BuscarProposta(string IdProposal__c,
                                          [FromHeader] string TokenSalesForce,
                                          [FromHeader] string Empresa, [FromHeader] string Revenda)
        {

            try
            {
                SaleForceHyundaiProposal_cModulo _SFproposta = new SaleForceHyundaiProposal_cModulo(Empresa, Revenda);
                return Ok(_SFproposta.BuscarPropostaAPI(IdProposal__c, TokenSalesForce));
            }
            catch (Exception ex)
            {
                var erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }       

    }
}
