/*
 * Exposes three Credere endpoints under Veiculos/Cadastros/Financeiro/Credere and hands the work
 * to module classes. One returns a simulation URL. A second looks up the contact's formatted CPF
 * and a proposal UUID, then passes both to a proposal module to get the proposal's response. A
 * third passes an update model through to UteisCredereModulo. Each action wraps its work in
 * try/catch, logs the exception through the shared uteisCredereModulo field and turns it into a
 * status code and body with ExceptionManager.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    [Route("Veiculos/Cadastros/Financeiro/Credere")]
    [ApiController]
    public partial class SimulacaoCredereController : ControllerBase
    {
        private IntegracaoCredereModulo modulo = new IntegracaoCredereModulo();
        /// <summary>
        /// Shared instance that every action's catch block uses to log the exception before the
        /// error response is built.
        /// </summary>
        private UteisCredereModulo uteisCredereModulo = new UteisCredereModulo();

        /// <summary>
        /// The route template requires all five segments, so the zero defaults on idProposta and
        /// idNegociacao apply only when the method is called directly rather than through this
        /// route.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetUrlSimulacao/{empresa}/{revenda}/{contato}/{idProposta}/{idNegociacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GetUrlSimulacao(int empresa, int revenda, long contato, int idProposta = 0, int idNegociacao = 0)
        {
            try
            {
                IntegracaoCredereModulo moduloIntegracaoCredere = new IntegracaoCredereModulo();
                return Ok(moduloIntegracaoCredere.GetUrlSimulacao(empresa, revenda, contato, idProposta, idNegociacao));
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetUrlSimulacao] Método [GetUrlSimulacao].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When RetornaMensagemDeErro supplies no status code, GetValueOrDefault falls back
                // to 500, which matches the documented BeltaroExceptionModel response.
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }

        /// <summary>
        /// Only three values come from the route here; under ApiController binding, idProposta and
        /// idNegociacao are read from the query string and stay 0 when they are absent.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetRespostaProposta/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(RetornoPropostaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoPropostaModel> GetRespostaProposta(int empresa, int revenda, long contato, int idProposta = 0, int idNegociacao = 0)
        {
            try
            {
                IntegracaoCredereModulo moduloIntegracaoCredere = new IntegracaoCredereModulo();
                string Cpf = moduloIntegracaoCredere.GetCPFFormat(empresa, revenda, contato);
                // The CPF and proposal UUID are resolved first because both are arguments to the
                // proposal module call below.
                string uuidproposta = moduloIntegracaoCredere.GetUuidProposta(empresa, revenda, contato, idProposta, idNegociacao);

                // This local named modulo hides the class field of the same name, so the field is
                // not used in this action.
                var modulo = new CrederePropostaModulo(empresa, revenda, true);
                return Ok(modulo.GetRespostaProposta(empresa, revenda, Cpf, contato, uuidproposta, idProposta));
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetRespostaProposta] Método [GetRespostaProposta].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }

        /// <summary>
        /// ApiController infers that the complex AtualizarInfoCredereModel parameter is bound from
        /// the request body; on success the action returns an empty 200.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AtualizarInfoCredere")]
        [ProducesResponseType(200, Type = typeof(void))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarInfoCredere(AtualizarInfoCredereModel model)
        {
            try
            {
                new UteisCredereModulo().AtualizarInfoCredere(model);
                return Ok();
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/AtualizarInfoCredere] Método [AtualizarInfoCredere].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }
    }
}
