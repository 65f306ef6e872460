/*
 * Exposes the Credere integration setup. One action lists the integration records for an optional
 * company and branch, and the other submits an authorization code to the integration module. Both
 * create a new CredereAutorizarModulo per call and return its result with status 200. On failure
 * they log the exception through uteisCredereModulo, then translate it with ExceptionManager,
 * defaulting to 500.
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
    public partial class VeiIntegracaoCredereController
    {
        #region Credere GET

        /// <summary>
        /// empresa and revenda have no route segment and are nullable, so they are read from the
        /// query string and passed on as null when omitted. What a null filter selects is decided
        /// by RetornaIntegracaoCredere.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetIntegracaoCredere")]
        [ProducesResponseType(200, Type = typeof(List<RetornoIntegracaoMoldel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoIntegracaoMoldel>> GetIntegracaoCredere(int? empresa, int? revenda)
        {
            try
            {
                return Ok(new CredereAutorizarModulo().RetornaIntegracaoCredere(empresa, revenda));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetIntegracaoCredere] Método [GetIntegracaoCredere].", e);

                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// Autorizar a integração com o CREDERE.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(BusBaseResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AutorizarIntegracao/{code}")]
        public ActionResult<BusBaseResponse> AutorizarIntegracao(string code)
        {
            // The code comes from a route segment and is forwarded without checks; the module's
            // BusBaseResponse becomes the 200 body.
            try
            {
                var mod = new CredereAutorizarModulo();
                return Ok(mod.AutorizarIntegracao(code));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/AutorizarIntegracao] Método [AutorizarIntegracao].", e);

                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion
    }
}
