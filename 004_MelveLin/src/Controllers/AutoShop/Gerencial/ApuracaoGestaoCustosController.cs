/*
 * Exposes three POST endpoints under Gerencial/ApuracaoGestaoCustos, and each hands its bound
 * request straight to one ApuracaoGestaoCustosModulo call and returns the result with 200. One
 * totals query takes a plain request. The other two take SQLPaginacaoRequest wrappers and return
 * SQLPaginacaoResultado pages. Every action catches any exception and turns it into a status code
 * and body through ExceptionManager.RetornaMensagemDeErro.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using Microsoft.Extensions.Configuration;
using MelveLin.Application.Gerencial;
using MelveLin.DTO.Requests.Gerencial;
using MelveLin.DTO.Results.Gerencial;
using MelveLin.Utils.Model;
using MelveLin.Utils;

namespace MelveLin.Controllers.AutoShop.Gerencial
{
    /// <summary>
    /// With ApiController, complex parameters bind from the JSON body, and a request whose model
    /// fails validation gets a 400 answer before the action runs.
    /// </summary>
    [Route(rota), ApiController]
    public class ApuracaoGestaoCustosController : Controller
    {
        private const string rota = "Gerencial/ApuracaoGestaoCustos";
        /// <summary>
        /// The module is created with the controller, and ASP.NET Core builds a new controller per
        /// request by default, so no module state outlives a request.
        /// </summary>
        private readonly ApuracaoGestaoCustosModulo modulo = new ApuracaoGestaoCustosModulo();

        #region MÉTODO CONTROLLER - ObterTotaisVendaLucro
        [MethodGroup("Gerencial.Fiscal")]
        [AcceptVerbs("POST"), Route("ObterTotaisVendaLucro")]
        [ProducesResponseType(200, Type = typeof(ApuracaoGestaoCustoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ApuracaoGestaoCustoResult> ObterTotaisVendaLucro(
            ApuracaoGestaoCustosModuloRequest request)
        {
            try
            {
                return Ok(this.modulo.ObterTotaisVendaLucro(request));
            }
            catch (Exception ex)
            {
                // The error helper chooses the status and the body; if its result has no status
                // code, 500 is used, e.g. a null StatusCode yields StatusCode(500, obj.Value).
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }
        #endregion

        #region MÉTODO CONTROLLER - ObterTotaisDepartamentosPaginado
        [AcceptVerbs("POST"), Route("ObterTotaisDepartamentosPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ApuracaoGestaoCustosDepartamentoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<ApuracaoGestaoCustosDepartamentoResult>> ObterTotaisDepartamentosPaginado(
            SQLPaginacaoRequest<ApuracaoGestaoCustosModuloFiltro, ApuracaoGestaoCustosModuloRequest> request)
        {
            try
            {
                return Ok(this.modulo.ObterTotaisDepartamentosPaginado(request));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }
        #endregion

        #region MÉTODO CONTROLLER - ObterTotaisOrigensPorDepartamentoPaginado
        [AcceptVerbs("POST"), Route("ObterTotaisOrigensPorDepartamentoPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ApuracaoGestaoCustosOrigemResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<ApuracaoGestaoCustosOrigemResult>> ObterTotaisOrigensPorDepartamentoPaginado(
            SQLPaginacaoRequest<ApuracaoGestaoCustosOrigemFiltro, ApuracaoGestaoCustosOrigemRequest> request)
        {
            try
            {
                return Ok(this.modulo.ObterTotaisOrigensPorDepartamentoPaginado(request));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }
        #endregion
    }
}
