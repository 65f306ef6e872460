/*
 * Queries the status of an electronic invoice by passing the posted request to the controller's
 * modulo and returning its ConsultaNfeResult with status 200.
 */
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net;

namespace MelveLin.Controllers.Faturamento.NotasFiscais
{
    public partial class ConsultaSituacaoNfeController
    {
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("ConsultaNfe")]
        [ProducesResponseType(200, Type = typeof(ConsultaNfeResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ConsultaNfeResult> ConsultaNfe(ConsultaNfeRequest request)
        {
            try
            {
                return Ok(modulo.ConsultaNfe(request));
            }
            catch (Exception ex)
            {
                // Errors go through the shared exception manager. Its status is used when present,
                // otherwise 500, so the declared 412 appears only when the manager chooses it.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
