/*
 * Serves a GET endpoint that passes the four route integers to mobCheckin.ObterAlertaCheckin and
 * returns the alert it finds. Both outcomes write a request log with the same parameter summary:
 * the serialized alert on success, the exception message on failure.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.Mobile
{
    public partial class MobileController
    {
        [HttpGet]
        [Route(nameof(ObterAlertaCheckin) + "/{empresa}/{revenda}/{cliente}/{nrocheckin}")]
        [ProducesResponseType(typeof(AlertaCheckinModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<AlertaCheckinModel> ObterAlertaCheckin(int empresa, int revenda, int cliente, int nrocheckin)
        {
            try
            {
                var alerta = mobCheckin.ObterAlertaCheckin(empresa, revenda, cliente, nrocheckin);

                // The alert is serialized with JsonConvert for the log, so a null alert is logged
                // as the JSON text null. Logging runs inside the try, so a logging exception also
                // leads to the catch block.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Cliente: {cliente} / NroCheckin: {nrocheckin}", JsonConvert.SerializeObject(alerta), "", "log");

                return Ok(alerta);
            }
            catch (Exception ex)
            {
                // Any exception, from the lookup or from logging, ends here and becomes a 400
                // whose body is the user messages built by RetornaMensagemUsuario.
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Cliente: {cliente} / NroCheckin: {nrocheckin}", ex.Message, "", "log");

                return BadRequest(clErrors);
            }
        }
    }
}
