/*
 * ASP.NET Core API controller with four POST endpoints, each handing its bound parameter model to
 * the same AtriaModulo field. On success an action logs the request URL, the serialized parameters
 * and the serialized result, then returns 200 with the result. Any exception is turned by
 * ExceptionManager.RetornaMensagemDeErro into an ObjectResult, logged with the exception message
 * in place of the result, and returned with that result's status code and value.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Parcerias
{
    /// <summary>
    /// The [Controller] token becomes "Atria", so each action is reached at
    /// Parcerias/Atria/&lt;action route&gt;. With [ApiController], complex parameters bind from the
    /// request body, and invalid models get a 400 before the action runs.
    /// </summary>
    [Route("Parcerias/[Controller]")]
    [ApiController]
    public class AtriaController : ControllerBase
    {
        /// <summary>
        /// The field initializer runs for every controller instance. ASP.NET Core activates
        /// controllers per request by default, so each request normally gets its own module.
        /// </summary>
        private AtriaModulo modulo = new AtriaModulo();

        [HttpPost("ConsultaVendasPecasEstoque")]
        [ProducesResponseType(200, Type = typeof(List<RetornoAtriaPecasModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoAtriaPecasModel>> ConsultaVendasPecasEstoque(ParametrosAtriaModel parametros)
        {
            try
            {
                // The logging call is inside the try, so an exception from serializing or logging
                // the result also takes the catch path instead of returning 200.
                var retorno = modulo.GetVendasEstoque(parametros);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objeto = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // In the error log, the exception message takes the place of the serialized
                // result. The parameters are still serialized, so the log shows which input
                // failed.
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ex.Message, "", "log");

                // GetValueOrDefault(500) covers an ObjectResult whose StatusCode is null. For
                // example, a null code produces a 500 response, while 412 is passed through
                // unchanged.
                return StatusCode(objeto.StatusCode.GetValueOrDefault(500), objeto.Value);
            }
        }

        /// <summary>
        /// Same try, log, then respond flow as the previous action, using the module's
        /// GetVendasServicos.
        /// </summary>
        [HttpPost("ConsultaVendasServicos")]
        [ProducesResponseType(200, Type = typeof(List<RetornoAtriaServicosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoAtriaServicosModel>> ConsultaVendasServicos(ParametrosAtriaModel parametros)
        {
            try
            {
                var retorno = modulo.GetVendasServicos(parametros);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objeto = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ex.Message, "", "log");

                return StatusCode(objeto.StatusCode.GetValueOrDefault(500), objeto.Value);
            }
        }

        /// <summary>
        /// This action and the next one both return lists of RetornoAtriaQtdOSModel and differ only
        /// in the module method they call.
        /// </summary>
        [HttpPost("ConsultaQtdOSPorTipo")]
        [ProducesResponseType(200, Type = typeof(List<RetornoAtriaQtdOSModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoAtriaQtdOSModel>> ConsultaQtdOSPorTipo(ParametrosAtriaModel parametros)
        {
            try
            {
                var retorno = modulo.GetQtdOSPorTipo(parametros);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objeto = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ex.Message, "", "log");

                return StatusCode(objeto.StatusCode.GetValueOrDefault(500), objeto.Value);
            }
        }

        /// <summary>
        /// The URL comes from the route template ConsultaQtdOSPorServico, not from the C# method
        /// name GetQtdOSPorServico.
        /// </summary>
        [HttpPost("ConsultaQtdOSPorServico")]
        [ProducesResponseType(200, Type = typeof(List<RetornoAtriaQtdOSModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoAtriaQtdOSModel>> GetQtdOSPorServico(ParametrosAtriaModel parametros)
        {
            try
            {
                var retorno = modulo.GetQtdOSPorServico(parametros);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objeto = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ex.Message, "", "log");

                return StatusCode(objeto.StatusCode.GetValueOrDefault(500), objeto.Value);
            }
        }
    }
}
