/*
 * Exposes three POST endpoints under Faturamento/NotasFiscais/ConsultaSituacaoNfe. All three take
 * a CienciaNfeRequest and forward it to the same ConsultaNfeModulo.CienciaNFe call, differing only
 * in the integer passed as the second argument. Each action catches any exception and turns it
 * into a status code and body through ExceptionManager.RetornaMensagemDeErro, so errors come back
 * as responses rather than escaping the action.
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
    [Route("Faturamento/NotasFiscais/ConsultaSituacaoNfe")]
    [ApiController]
    public partial class ConsultaSituacaoNfeController : ControllerBase
    {
        /// <summary>
        /// Created along with the controller, so the actions of one controller instance share it.
        /// ASP.NET Core activates controllers per request by default, so by default it is not
        /// shared between requests.
        /// </summary>
        private readonly ConsultaNfeModulo modulo = new();

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("CienciaOperacao")]
        [ProducesResponseType(200, Type = typeof(TelaEventoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<TelaEventoModel> CienciaOperacao(CienciaNfeRequest request)
        {
            try
            {
                // This route passes 0, DesconhecimentoOperacao passes 1 and OperacaoNaoRealizada
                // passes 2. That integer is the only thing that tells the module which route was
                // called.
                return Ok(modulo.CienciaNFe(request, 0));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped exception carries a status code, such as the documented 412, that
                // code and its Value are returned unchanged. A null status falls back to 500.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("DesconhecimentoOperacao")]
        [ProducesResponseType(200, Type = typeof(TelaEventoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<TelaEventoModel> DesconhecimentoOperacao(CienciaNfeRequest request)
        {
            try
            {
                return Ok(modulo.CienciaNFe(request, 1));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("OperacaoNaoRealizada")]
        [ProducesResponseType(200, Type = typeof(TelaEventoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<TelaEventoModel> OperacaoNaoRealizada(CienciaNfeRequest request)
        {
            try
            {
                return Ok(modulo.CienciaNFe(request, 2));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
