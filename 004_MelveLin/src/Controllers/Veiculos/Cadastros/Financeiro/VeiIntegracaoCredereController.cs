/*
 * Exposes HTTP endpoints under Veiculos/Cadastros/Financeiro/Credere that check whether the
 * Credere integration is active for a company, insert, update and delete its settings, and list
 * its integration URLs. Each action only forwards its route or body values to the
 * IntegracaoCredereModulo instance and wraps the result in a response. On any exception, the
 * action logs a message naming its route and method through UteisCredereModulo. It then turns the
 * exception into a status code and body with ExceptionManager.
 */
using MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    [Route("Veiculos/Cadastros/Financeiro/Credere")]
    [ApiController]
    public partial class VeiIntegracaoCredereController : ControllerBase
    {
        /// <summary>
        /// Both modules are built when the controller is constructed. ASP.NET Core creates a
        /// controller per request by default, so these fields carry no state between requests.
        /// </summary>
        private IntegracaoCredereModulo modulo = new IntegracaoCredereModulo();
        private UteisCredereModulo uteisCredereModulo = new UteisCredereModulo();

        #region Credere GET

        /// <summary>
        /// For example, GET .../IntegracaoCredereAtiva/5 passes 5 to the module, and the returned
        /// bool becomes a 200 body through the ActionResult&lt;bool&gt; implicit conversion.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("IntegracaoCredereAtiva/{empresa}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> IntegracaoCredereAtiva(int empresa)
        {
            try
            {
                return modulo.IntegracaoCredereAtiva(empresa);
            }
            catch (Exception e)
            {
                // Logging comes before the mapping, so the raw exception is recorded whatever
                // response the client ends up receiving.
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/IntegracaoCredereAtiva] Método [IntegracaoCredereAtiva].", e);

                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode from the mapper falls back to 500, with m.Value as the body.
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// With [ApiController], the complex model is bound from the request body, and an invalid
        /// model state yields a 400 before this method runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("PostIntegracaoCredere")]
        public ActionResult PostIntegracaoCredere(PostIntegracaoCredereModel model)
        {
            try
            {
                modulo.PostIntegracaoCredere(model);
                // The reply is fixed text and carries nothing returned by the module, so the
                // client gets no new identifier.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Integração com CREDERE"));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PostIntegracaoCredere] Método [PostIntegracaoCredere].", e);

                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// The update takes IntegracaoCredereModel, not the PostIntegracaoCredereModel used for
        /// insertion.
        /// </summary>
        [AcceptVerbs("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("PutIntegracaoCredere")]
        public ActionResult PutVeiAcabamento(IntegracaoCredereModel model)
        {
            try
            {
                modulo.PutIntegracaoCredere(model);
                // Success means only that the module call returned without throwing.
                return Ok(string.Format("{0} alterado com sucesso!", "Integração com CREDERE"));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PutVeiAcabamento] Método [PutVeiAcabamento].", e);

                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("DeleteIntegracaoCredere/{id}")]
        public ActionResult DeleteIntegracaoCredere(int id)
        {
            try
            {
                modulo.DeleteIntegracaoCredere(id);
                // The success message is sent whenever the module does not throw. Whether a row
                // with this id existed is not checked here.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Integração com CREDERE"));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/DeleteIntegracaoCredere] Método [DeleteIntegracaoCredere].", e);

                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion

        #region Funções de apoio
        /// <summary>
        /// All three route segments bind to int parameters. A segment that cannot be parsed as an
        /// int does not reach the module with the intended value.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetUrlIntegracao/{usuario}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<IntegracaoCredereModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IntegracaoCredereModel>> GetUrlIntegracao(int usuario, int empresa, int revenda)
        {
            try
            {
                // Ok wraps the module's list as a 200 response.
                return Ok(modulo.GetUrlIntegracao(usuario, empresa, revenda));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetUrlIntegracao] Método [GetUrlIntegracao].", e);

                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // This uses the same mapping and 500 fallback as the other actions.
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion
    }
}
