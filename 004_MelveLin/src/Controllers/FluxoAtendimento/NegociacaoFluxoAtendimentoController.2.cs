/*
 * Holds three negotiation actions for the attendance flow: a check on whether a proposal may be
 * added, a PDF of a vehicle purchase proposal, and a simulation passed on to FormacaoPrecoModulo.
 * Each action creates the module it needs on every call instead of using a shared field.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Atributos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Application;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.FluxoAtendimento
{
    public partial class NegociacaoFluxoAtendimentoController
    {
        #region Endpoints

        [HttpGet]
        [Route("VerificaIncluirProposta/{empresa}/{revenda}/{contato}/{empresaContato}/{revendaContato}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> VerificaIncluirProposta(int empresa, int revenda, long contato, int empresaContato, int revendaContato)
        {
            try
            {
                // The check reports only through exceptions, and its return value is not used.
                // Reaching the next line means the check passed, so the action answers true. A
                // refusal surfaces through the catch, which is also where a declared 412 would
                // come from.
                new InicializaPropostaModulo().VerificaIncluirProposta(empresa, revenda, contato, empresaContato, revendaContato);
                return true;
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ObterPropostaCompraVeiculoPDF")]
        public ActionResult ImprimirPropostaCompraVeiculo(ImprimirPropostaCompraVeiculoRequest request)
        {
            try
            {
                // The module supplies both the PDF bytes and the Content-Disposition header text,
                // so the file name and the inline-or-attachment choice are decided there.
                var result = new NegociacaoModulo().ObterPropostaCompraVeiculoPDF(request);
                Response.Headers.Add("Content-Disposition", result.Header);
                // nosniff tells browsers to keep the application/pdf type set below instead of
                // guessing a type from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                // No download name is passed to File, so the header added above is the only
                // disposition sent.
                return File(result.File, "application/pdf");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Enviar dados da Simulação da proposta para o Banco VW
        /// </summary>
        /// <response code="200">Enviar dados para o EndPoint escolhido.</response>
        [HttpPostBeltaro("SimularBancoVW")]
        public ActionResult<string> SimularBancoVW(SimularBancoVWNegociacaoRequest request)
        {
            // Unlike the other actions there is no try/catch here, so any exception from
            // SimularBancoVW leaves this method and is handled by whatever the pipeline or the
            // HttpPostBeltaro attribute provides, not by RetornaMensagemDeErro.
            return Ok(new FormacaoPrecoModulo().SimularBancoVW(request));
        }

        #endregion
    }
}
