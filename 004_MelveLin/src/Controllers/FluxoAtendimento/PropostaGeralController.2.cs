/*
 * Exposes proposal-flow endpoints. Each one builds a new module object for the call, passes it the
 * request and returns its result with 200. These actions keep no state on the controller between
 * calls. Three of them catch every exception and let ExceptionManager.RetornaMensagemDeErro choose
 * the status code and body, using 500 when no code is supplied. ReintegrarSalesforce returns its
 * module's result directly.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    public partial class PropostaGeralController
    {
        [AcceptVerbs("POST")]
        [Route("InicializaPropostaGeral/{vendedor}")]
        [ProducesResponseType(200, Type = typeof(SalvarPropostaFaa))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SalvarPropostaFaa> InicializaPropostaGeral(PropostaModel dados, int vendedor = 0)
        {
            // If the body is null, dados.Empresa throws inside this try, so the error goes through
            // the error mapper instead of escaping the action.
            try
            {
                // Built with the company and dealership from the body. The seller comes from the
                // route segment and is passed alongside the body, not read from it.
                var retorno = new PropostaGeralModulo(dados.Empresa, dados.Revenda)
                    .InicializaProposta(dados, vendedor);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapper decides both status and body. For example, a mapped StatusCode of 412
                // gives a 412 response, while a null StatusCode gives 500.
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbsAttribute("POST")]
        [Route("RetornoValidacaoItensCredere")]
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.Parcerias.GravaSimulacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.DTO.Models.Parcerias.GravaSimulacaoModel> RetornaValidaCredere(MelveLin.DTO.Models.Parcerias.RequestValidacaoCredere request)
        {
            try
            {
                // Built with the parameterless constructor, so, unlike in InicializaPropostaGeral,
                // no company or dealership is given to the module when it is created.
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.RetornaValidaCredere(request));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbsAttribute("POST")]
        [Route("SimularBancoVW")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SimularBancoVW(SimularBancoVWRequest request)
        {
            try
            {
                // Simulation goes through ManutencaoPropostaModulo rather than
                // PropostaGeralModulo, and its string is returned unchanged with 200.
                var modulo = new ManutencaoPropostaModulo();
                var retorno = modulo.SimularBancoVW(request);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [HttpPostBeltaro("ReintegrarSalesforce")]
        public ActionResult<string> ReintegrarSalesforce(MelveLin.DTO.Models.VeiculoCompartilhado.ReintegrarSalesforceModel request)
        {
            // The module's text result is returned unchanged. Errors are not caught in this
            // method.
            var retorno = new AprovacaoPropostaModulo().ReintegrarSalesforce(request);
            return Ok(retorno);
        }
    }
}
