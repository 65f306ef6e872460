/*
 * Backs the customer-history lookup screens with three POST actions that all take the same
 * ConsultaHistoricoClienteRequest. Two actions return contact and campaign lists from the shared
 * moduloCacContato field. The third renders the contacts as a PDF through a CacContatoRelatorio it
 * creates itself. Each action catches any exception and turns it into a status code and body via
 * RetornaMensagemDeErro.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;
using MelveLin.CRM.Relatorios;
using MelveLin.Application.CRM.Relatorios;
using MelveLin.Pecas.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Controllers.Faturamento.ConsultasRelatorios
{
    public partial class ConsultaHistoricoClienteController
    {
        [Route(nameof(ProcurarContatos))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(ReturnMostraContatos), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<ReturnMostraContatos> ProcurarContatos(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                // The second argument is passed as true here and in ProcurarCampanhas, and the
                // list from MostraContatos is sent unchanged as the 200 body.
                return Ok(moduloCacContato.MostraContatos(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the error result carries no status code, 500 is used; every catch in this
                // file falls back the same way.
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// dataProcessamento is optional; when it is absent it reaches GeraRelatorioContato as
        /// null.
        /// </summary>
        [Route(nameof(ImprimirContatos))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ImprimirContatos(ConsultaHistoricoClienteRequest model, DateTime? dataProcessamento = default)
        {
            try
            {
                // The report object is created inside this call and is not shared with the other
                // two actions, which use moduloCacContato.
                CacContatoRelatorio modulo = new CacContatoRelatorio();
                var result = modulo.GeraRelatorioContato(model, dataProcessamento);
                // The bytes from GeraRelatorioContato are sent as a download named
                // RelatorioContatos.pdf, labelled application/pdf whatever they hold.
                return File(result, "application/pdf", "RelatorioContatos.pdf");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(ProcurarCampanhas))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReturnMostraCampanhas>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<ReturnMostraCampanhas>> ProcurarCampanhas(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                // Same pattern as ProcurarContatos: the model and true go to MostraCampanhas, and
                // the list it returns becomes the 200 body.
                return Ok(moduloCacContato.MostraCampanhas(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }
    }
}
