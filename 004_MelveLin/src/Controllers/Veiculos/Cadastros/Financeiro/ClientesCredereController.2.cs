/*
 * Passes lead and client operations for the Credere integration through to a CredereClienteModulo
 * built for the company and branch taken from the route. Each action makes one call on that module
 * and returns either the module's result or a fixed success message with status 200. The CPF/CNPJ
 * lookups read the document from the route, while the create and update actions read a model from
 * the JSON body. Every action shares the same failure path. The exception is first logged through
 * uteisCredereModulo with a text naming the route and module method plus the Credere integration
 * type, then ExceptionManager translates it into a status code and body.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    public partial class ClientesCredereController
    {
        [AcceptVerbs("GET")]
        [Route("ConsultaLead/{empresa}/{revenda}/{cpfcnpj}")]
        [ProducesResponseType(200, Type = typeof(List<bool>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> GetLeadsCredere(int empresa, int revenda, string cpfcnpj)
        {
            // The try also covers building the module, so a failure while constructing
            // CredereClienteModulo for this empresa/revenda is logged and translated the same way
            // as a failure of the lookup itself.
            try
            {
                var client = new CredereClienteModulo(empresa,revenda);
                return Ok(client.ConsultaLeads(cpfcnpj));
            }
            catch (Exception ex)
            {
                // Logging comes before translation, so the raw exception is recorded even when
                // RetornaMensagemDeErro turns it into a client-facing message. The text names the
                // route and the module method so a failure can be traced to this endpoint.
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/ConsultaLead] Método [ConsultaLeads].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the translated message carries no status code, the response falls back to
                // 500. For example, a StatusCode of 412 is kept as 412, while null becomes 500.
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("GravarLead/{empresa}/{revenda}")]
        public ActionResult PostLeadCredere(int empresa, int revenda, [FromBody] CredereLeadsModel model)
        {
            try
            {
                var c = new CredereClienteModulo(empresa, revenda);
                c.CriarLead(model);
                // The interpolation only inserts a string literal, so the body is always the same
                // fixed text and nothing from the created lead is returned.
                return Ok($"{"Lead Credere"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GravarLead] Método [CriarLead].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        [AcceptVerbs("PATCH")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AtualizarLead/{empresa}/{revenda}")]
        public ActionResult PatchLeadCredere(int empresa, int revenda, [FromBody] CredereLeadsModel model)
        {
            try
            {
                var c = new CredereClienteModulo(empresa, revenda);
                // Success is reported only because AtualizarLead returned without throwing;
                // nothing from the model is echoed back.
                c.AtualizarLead(model);
                return Ok($"{"Lead Credere"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/AtualizarLead] Método [AtualizarLead].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ConsultaCliente/{empresa}/{revenda}/{cpfcnpj}")]
        [ProducesResponseType(200, Type = typeof(List<bool>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> GetClienteCredere(int empresa, int revenda, string cpfcnpj)
        {
            try
            {
                var client = new CredereClienteModulo(empresa, revenda);
                // This mirrors ConsultaLead but asks the module about an existing client instead
                // of a lead, using the same document taken from the route.
                return Ok(client.ConsultaCliente(cpfcnpj));
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/ConsultaCliente] Método [ConsultaCliente].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }

        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("GravarCliente/{empresa}/{revenda}")]
        public ActionResult PostClienteCredere(int empresa, int revenda, [FromBody] CredereClienteModel model)
        {
            try
            {
                var c = new CredereClienteModulo(empresa, revenda);
                // This uses the same create pattern as GravarLead, with a CredereClienteModel body
                // and a fixed success message.
                c.CriarCliente(model);
                return Ok($"{"Cliente Credere"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                uteisCredereModulo.GerarLogExcecaoCredere($"Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GravarCliente] Método [CriarCliente].", ex, (int)MelveLin.Parcerias.Enumerados.TipoIntegracaoCredere.Credere);
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((m.StatusCode ?? 500), m.Value);
            }
        }
    }
}
