/*
 * Serves four POST endpoints under the Fabrica/Scania/Cws prefix and passes each bound request
 * object to one ScaRelConsignacaoPecasService, returning its result with status 200. All four
 * actions share one error path: any exception goes to ExceptionManager.RetornaMensagemDeErro, and
 * the status code and body it yields become the HTTP response.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Each action route is appended to this prefix, e.g.
    /// Fabrica/Scania/Cws/ObterDadosRelConsignacaoPecas, and [ApiController] binds every complex
    /// request parameter from the JSON body.
    /// </summary>
    [Route("Fabrica/Scania/Cws")]
    [ApiController]
    public class ScaRelConsignacaoPecasController : ControllerBase
    {
        /// <summary>
        /// Created with the controller rather than injected, so each controller instance uses its
        /// own service object.
        /// </summary>
        private readonly ScaRelConsignacaoPecasService service = new ScaRelConsignacaoPecasService();
        private const string rota = "Fabrica/Scania/Cws";

        #region Get

        /// <summary>
        /// The region says Get, but the action accepts only POST, and its filter is read from the
        /// JSON body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterDadosRelConsignacaoPecas")]
        [ProducesResponseType(200, Type = typeof(List<ScaRelConsignacaoPecasResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<List<ScaRelConsignacaoPecasResult>> ObterDadosRelConsignacaoPecas(ScaRelConsignacaoPecasRequest filtro)
        {
            try
            {
                return Ok(service.ObterDadosRelConsigancaoPecas(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) supplies the status only when the mapped message has
                // none: a null StatusCode yields 500 with message.Value as body, while a mapped
                // 412 is returned as 412.
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        #endregion
        #region Post

        [AcceptVerbs("POST")]
        [Route("GerRelConsignacaoPecas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> GerRelConsignacaoPecas(ScaRelConsignacaoPecasRequest filtro)
        {
            try
            {
                // The service's string is passed through unchanged as the 200 body.
                return Ok(service.GerRelConsignacaoPecas(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        #endregion

        #region Sel

        /// <summary>
        /// Both Sel actions answer with a SelRegistro, and each binds its own request type from the
        /// body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroLocalOperacaoCws")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<SelRegistro> SelRegistroLocalOperacaoCws(SelRegistroLocalOperacaoCwsRequest filtro)
        {
            try
            {
                return Ok(service.SelRegistroLocalOperacaoCws(filtro));
            }
            catch (System.Exception ex)
            {
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroClienteCws")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<SelRegistro> SelRegistroClienteCws(SelRegistroClienteCwsRequest filtro)
        {
            try
            {
                return Ok(service.SelRegistroClienteCws(filtro));

            }
            catch (System.Exception ex)
            {
                // This is the same translation as every other action here, so callers see one
                // error shape across the controller.
                var message = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode.GetValueOrDefault(500), message.Value);
            }
        }

        #endregion
    }
}
