/*
 * Groups invoice endpoints under Faturamento/NotasFiscais: emitting a note, querying notes for
 * reissue, reprinting, fetching customer e-mails, loading initial screen data, and two selection
 * lookups for transaction types and departments. Most actions delegate to the single
 * EmiteNotaModulo field. The two lookups instead build a FatTipoTransacaoModulo or call a static
 * GerDepartamentoModulo method. Only EmiteNotaFiscal catches exceptions and maps them to a status
 * code; the other actions use HttpPostBeltaro routes and return the module result wrapped in Ok.
 */
using System.Collections.Generic;
using MelveLin.DTO.Model;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Results;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net;

namespace MelveLin.Controllers.Faturamento.NotasFiscais
{
    [Route("Faturamento/NotasFiscais")]
    [ApiController]
    public class EmiteNotaFIscalController : MelveLinControllerBase<EmiteNotaFIscalController>
    {
        private readonly EmiteNotaModulo emiteNota = new();

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("EmiteNotaFiscal")]
        [ProducesResponseType(200, Type = typeof(EmiteNotaFiscalEcommerceResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<EmiteNotaFiscalEcommerceResult> EmiteNotaFiscal(EmiteNotaFrenteCaixaModel request)
        {
            try
            {
                // The class and action routes combine to Faturamento/NotasFiscais/EmiteNotaFiscal.
                // Any exception from emission becomes the status and body chosen by
                // RetornaMensagemDeErro, or 500 when no status is given.
                return Ok(emiteNota.EmiteNotaFiscal(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// These actions have no try/catch, so exceptions propagate to whatever handling
        /// MelveLinControllerBase or the pipeline provides.
        /// </summary>
        [HttpPostBeltaro("ConsultaNfReemissao")]
        public ActionResult<List<ConsultaNfModel>> ConsultaNfReemissao(ConsultaNfRequest request)
        {
            return Ok(emiteNota.ConsultaNfReemissao(request));
        }

        [HttpPostBeltaro("ReimprimeNF")]
        public ActionResult<byte[]> ReimprimeNF(ReimprimeNfRequest request)
        {
            return Ok(emiteNota.ReimprimeNF(request));
        }

        [HttpPostBeltaro("RetornaEmailsNfCliente")]
        public ActionResult<EmailsNfClienteModel> RetornaEmailsNfCliente(EmailsNfClienteRequest request)
        {
            return Ok(emiteNota.RetornaEmailsNfCliente(request));
        }

        [HttpPostBeltaro("SelRegistroTipoTransacao")]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro request)
        {
            // A fresh FatTipoTransacaoModulo is built on every call instead of being held in a
            // field, and the arguments 1 and false are passed through unchanged.
            return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(request, 1, false));
        }

        [HttpPostBeltaro("SelRegistroDepartamento")]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro request)
        {
            return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(request, 1, null));
        }

        [HttpPostBeltaro("InicializaTela")]
        public ActionResult<InicializaTelaModel> InicializaTela(InicializaTelaRequest request)
        {
            // A new OfiParametroModulo is created and handed to InicializaTela on every call,
            // together with the request.
            return Ok(emiteNota.InicializaTela(request, new OfiParametroModulo()));
        }
    }
}
