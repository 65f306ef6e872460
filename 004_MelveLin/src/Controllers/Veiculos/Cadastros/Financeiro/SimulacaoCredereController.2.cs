/*
 * Serves the Credere simulation endpoints: creating and saving a simulation, listing vehicles and
 * integration models, opening the model integration screen, and unlinking a simulation from a
 * negotiation or proposal. Each action builds its module per request from the company and dealer,
 * taken from the route or from the request body, makes one call and wraps the result in a 200.
 * Exceptions are logged through GerarLogExcecaoCredere, with the route and method written into the
 * message text, then mapped by the exception manager to a status code with 500 as fallback. Only
 * GravarSimulacao checks input itself, returning 412 before and after the module call.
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
    public partial class SimulacaoCredereController
    {
        /// <summary>
        /// The company and dealer come from the route, while the simulation data is the model
        /// parameter.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("PostSimulacaoCredere/{empresa}/{revenda}")]
        public ActionResult PostSimulacaoCredere(int empresa, int revenda, CredereSimulacaoModel model)
        {
            try
            {
                var modulo = new CredereSimulacaoModulo(empresa, revenda, true);
                // The module's result is returned unchanged as the 200 body; nothing here inspects
                // or reshapes it.
                var response = modulo.CriarSimulacao(model);

                return Ok(response);
            }
            catch (Exception ex)
            {
                // The log is written before the error response is built, and the route and method
                // names in this text are free text that must be kept in step by hand.
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PostSimulacaoCredere] Método [PostSimulacaoCredere].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) behaves like "?? 500": a null status code becomes 500,
                // and a code such as 412 passes through with the manager's value as body.
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }

        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("GravarSimulacao/{empresa}/{revenda}")]
        public ActionResult GravarSimulacao(int empresa, int revenda, GravaSimulacaoModel model)
        {
            try
            {
                // A nonzero SequenciaNegociacao is enough on its own; only when it is zero must
                // both IdProposta and IdNegociacao be nonzero, and IdProposta is checked first, so
                // a request missing both gets the proposal message.
                if (model.SequenciaNegociacao == 0)
                {
                    if (model.IdProposta == 0)
                    {
                        return StatusCode(412, $"Não foi possível gravar simulação Credere: Obrigatório id da Proposta ou sequencia da Negociação");
                    }
                    // Example: SequenciaNegociacao 0, IdProposta 10 and IdNegociacao 0 give this
                    // negotiation message; SequenciaNegociacao 3 with both ids 0 skips both checks
                    // and reaches the module.
                    if (model.IdNegociacao == 0)
                    {
                        return StatusCode(412, $"Não foi possível gravar simulação Credere: Obrigatório id da Negociação ou sequencia da Negociação");
                    }
                }

                // The module is only built after the id checks pass, so a 412 from those checks
                // makes no module call.
                var modulo = new CredereSimulacaoModulo(empresa, revenda, true);
                // GravarSimulacao reports validation problems as a list instead of throwing; any
                // entry turns the call into a 412 whose body joins every message with CRLF, so one
                // response carries all the problems.
                List<string> Erros = modulo.GravarSimulacao(empresa, revenda, model);
                // An empty list is the only success path; a single entry is enough to refuse the
                // save.
                if (Erros.Count > 0)
                {
                    // Example: errors "A" and "B" give "Não foi possível gravar simulação Credere:
                    // \r\n A \r\n B", one message per line.
                    return StatusCode(412, $"Não foi possível gravar simulação Credere: \r\n {string.Join(" \r\n ", Erros)}");
                }

                // The success text is built with string.Format, so it reads "Simulação Credere
                // inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Simulação Credere"));
            }
            catch (Exception ex)
            {
                // Exceptions from the module land here rather than in the error list, so they get
                // a logged entry and a mapped status instead of a 412 with joined messages.
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GravarSimulacao] Método [GravarSimulacao].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }

        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(List<ReturnVeiculoCredereModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("GetVeiculoCredere")]
        public ActionResult<List<ReturnVeiculoCredereModel>> GetVeiculoCredere(GetVeiculoCredereRequest model)
        {
            try
            {
                // Empresa and Revenda are read from the request body here, not from the route, for
                // both the vehicle and the model listing endpoints.
                var modulo = new CredereSimulacaoModulo(model.Empresa, model.Revenda, true);
                // The whole request model goes to the module, including the Empresa and Revenda
                // already used to build it.
                return Ok(modulo.GetVeiculoCredere(model));
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetVeiculoCredere] Método [GetVeiculoCredere].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }
        /// <summary>
        /// The declared responses list no 412, unlike the other actions in this class.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbreModelosIntegracaoCredere")]
        public ActionResult<bool> AbreTelaModeloIntegracaoCredere(AbreTelaModeloIntegracaoCredereModel model)
        {
            try
            {
                // This endpoint passes false as the third constructor argument where the others
                // pass true, and its catch block writes no Credere log entry, only the mapped
                // error response.
                var modulo = new CredereSimulacaoModulo(model.Empresa, model.Revenda, false);
                // The bool from the module is sent back as the 200 body without any check here.
                return Ok(modulo.AbreTelaModeloIntegracaoCredere(model));
            }
            catch (Exception ex)
            {
                // A failure here is not written to the Credere log, so it shows only in the
                // returned error response.
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }

        /// <summary>
        /// It takes the same request type as GetVeiculoCredere and builds its module the same way,
        /// with the pair read from the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(ModelosIntegracaoCredere))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ModelosIntegracaoCredere")]
        public ActionResult<ModelosIntegracaoCredere> ModelosIntegracaoCredere(GetVeiculoCredereRequest model)
        {
            try
            {
                var modulo = new CredereSimulacaoModulo(model.Empresa, model.Revenda, true);
                // The module's result is returned as is, typed as ModelosIntegracaoCredere.
                return Ok(modulo.ModelosIntegracaoCredere(model));
            }
            catch (Exception ex)
            {
                // The log text names ModelosIntegracaoCredere for both route and method, matching
                // the route attribute above.
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/ModelosIntegracaoCredere] Método [ModelosIntegracaoCredere].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }

        /// <summary>
        /// The contato parameter is an int here, while the GET endpoints bind it as a long.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("DesvincularSimulacaoProposta/{empresa}/{revenda}/{contato}")]
        public ActionResult DesvincularSimulacaoProposta(int empresa, int revenda, int contato)
        {
            try
            {
                // The local variable carries the type's own name, so the call below uses this new
                // instance, while the catch block logs through the member spelled
                // uteisCredereModulo.
                UteisCredereModulo UteisCredereModulo = new UteisCredereModulo();
                // Nothing is returned from the unlink call, so success is judged only by the
                // absence of an exception.
                UteisCredereModulo.DesvincularSimulacaoProposta(empresa, revenda, contato);

                // The fixed confirmation text is returned whenever DesvincularSimulacaoProposta
                // completes without throwing.
                return Ok("Negociação/Proposta desvinculada da Credere");
            }
            catch (Exception ex)
            {
                // The log text must match the DesvincularSimulacaoProposta route if that route is
                // renamed.
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/DesvincularSimulacaoProposta] Método [DesvincularSimulacaoProposta].", ex, 1);
                var objReturn = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode.GetValueOrDefault(500), objReturn.Value);
            }
        }
    }
}
