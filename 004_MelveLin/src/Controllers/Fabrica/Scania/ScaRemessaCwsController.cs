/*
 * Serves ten POST endpoints under the Fabrica/Scania/CWS prefix, each forwarding its bound
 * arguments in one call to a single ScaRemessaCwsService and returning the result with status 200.
 * Every action wraps that call in the same try/catch, so any exception becomes the status code and
 * body produced by ExceptionManager.RetornaMensagemDeErro. Nine actions take one request object
 * from the JSON body; AtualizaPecasBalcaoCws alone mixes a body list with scalar arguments.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Route matching in ASP.NET Core ignores case, so this CWS prefix and the Cws prefix of
    /// ScaRelConsignacaoPecasController share one URL space; an action route repeated across the
    /// two controllers would make the match ambiguous.
    /// </summary>
    [Route("Fabrica/Scania/CWS")]
    [ApiController]
    public class ScaRemessaCwsController : ControllerBase
    {
        /// <summary>
        /// Built with the controller instead of injected; every action below calls this one
        /// instance.
        /// </summary>
        private readonly ScaRemessaCwsService service = new ScaRemessaCwsService();
        private const string rota = "Fabrica/Scania/CWS";

        #region GET

        /// <summary>
        /// The lookup actions are POST-only despite the GET region, so their filter objects are
        /// read from the request body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaClientesCws")]
        [ProducesResponseType(200, Type = typeof(ScaRemessaClienteCwsResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<ScaRemessaClienteCwsResult> BuscaClientesCws(ScaRemessaOperacaoCwsRequest filtro)
        {
            try
            {
                // Whatever the service returns is sent unchanged as the 200 body.
                return Ok(service.BuscaClientesCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        /// <summary>
        /// Documents the same ScaRemessaClienteCwsResult as BuscaClientesCws but binds
        /// ScaRemessaCwsRequest instead of ScaRemessaOperacaoCwsRequest.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaOperacaoCws")]
        [ProducesResponseType(200, Type = typeof(ScaRemessaClienteCwsResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaRemessaClienteCwsResult> BuscaOperacaoCws(ScaRemessaCwsRequest filtro)
        {
            try
            {
                return Ok(service.BuscaOperacaoCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaSugestaoCws")]
        [ProducesResponseType(200, Type = typeof(ScaRemessaSugestaoCwsResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaRemessaSugestaoCwsResult> BuscaSugestaoCws(ScaRemessaSugestaoCwsRequest filtro)
        {
            try
            {
                return Ok(service.BuscaSugestaoCws(filtro));
            }
            catch (Exception ex)
            {
                // Exception resolves to System.Exception through the using System directive, so
                // this catch covers the same failures as the others.
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        /// <summary>
        /// Under [ApiController] only the List&lt;SelPecaPaiModel&gt; comes from the JSON body; the
        /// simple parameters empresa, revenda, usuario, contato, numeroDeOrdem and tipoTransacao
        /// are inferred as query-string values, so a call looks like POST
        /// .../AtualizaPecasBalcaoCws?empresa=1&amp;revenda=2&amp;usuario=3&amp;contato=4&amp;numeroDeOrdem=5&amp;tipoTransacao=...
        /// with the list as body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AtualizaPecasBalcaoCws")]
        [ProducesResponseType(200, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelPecaPaiInsereNaSelecaoModel>> AtualizaPecasBalcaoCws(List<SelPecaPaiModel> filtro, int empresa, int revenda, int usuario, int contato, int numeroDeOrdem, string tipoTransacao)
        {
            try
            {
                // The seven arguments reach the service in the order received, and its list is
                // returned as the 200 body.
                return Ok(service.AtualizaPecasBalcaoCws(filtro, empresa, revenda, usuario, contato, numeroDeOrdem, tipoTransacao));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }
        
        /// <summary>
        /// VerificaContatoCws and VerificaExistenciaItemCws bind the same
        /// ScaRemessaContatoCwsRequest, so one body shape serves both checks.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("VerificaContatoCws")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> VerificaContatoCws(ScaRemessaContatoCwsRequest filtro)
        {
            try
            {
                return Ok(service.VerificaContatoCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        /// <summary>
        /// The long from the service is written as a bare JSON number in the 200 body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RetornaContatoCws")]
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<long> RetornaContatoCws(ScaRemessaRetornaContatoCwsRequest filtro)
        {
            try
            {
                return Ok(service.RetornaContatoCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("VerificaExistenciaItemCws")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> VerificaExistenciaItemCws(ScaRemessaContatoCwsRequest filtro)
        {
            try
            {
                return Ok(service.VerificaExistenciaItemCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }
        #endregion
        #region POST

        /// <summary>
        /// A false result from the service still returns 200, because only an exception changes the
        /// status, so callers must read the body value and not the status alone.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GravaClienteOperacaoCws")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> GravaClienteOperacaoCws(ScaRemessaGravaCliCwsRequest filtro)
        {
            try
            {
                return Ok(service.GravaClienteOperacaoCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        /// <summary>
        /// Binds ScaRemessaGravaCliCwsRequest like GravaClienteOperacaoCws, so both actions read
        /// the same body shape.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ExcluiPecasSugestaoCws")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ExcluiPecasSugestaoCws(ScaRemessaGravaCliCwsRequest filtro)
        {
            try
            {
                return Ok(service.ExcluiPecasSugestaoCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        /// <summary>
        /// The URL segment is GravaNotaRemessa while the C# method is GravarNotaRemessa; clients
        /// must call the route name, and renaming the method leaves the URL unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GravaNotaRemessa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarNotaRemessa(ScaPecaBalcaoCwsRequest filtro)
        {
            try
            {
                // The service's string result is passed through as the 200 body.
                return Ok(service.GravarNotaRemessa(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The status comes from the mapped message, so a StatusCode of 412 is answered as
                // 412 and a missing one falls back to 500, with message.Value as the body in both
                // cases.
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }
        #endregion
    }
}
