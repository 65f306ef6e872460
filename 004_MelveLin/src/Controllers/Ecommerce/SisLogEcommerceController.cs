/*
 * Exposes e-commerce log endpoints under Ecommerce/SisLog. One action queries stored log entries
 * with a filter and a user number. Two actions write a log entry and differ only in the severity
 * they pass to the shared module. Every action delegates to one SisLogEcommerceModulo and turns
 * any exception into a status code and body through ExceptionManager.RetornaMensagemDeErro, using
 * 500 when no code is given.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Results.SisLog;
using MelveLin.Application.Ecommerce;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Ecommerce
{
    [Route(rota)]
    [ApiController]
    public class SisLogEcommerceController : ControllerBase
    {
        #region [ Variáveis ]

        /// <summary>
        /// Kept as a const because attribute arguments must be compile-time constants, and the
        /// class-level Route reads it.
        /// </summary>
        private const string rota = "Ecommerce/SisLog";

        /// <summary>
        /// Created with the controller, which ASP.NET Core builds per request by default, so each
        /// request uses a fresh module instance.
        /// </summary>
        private readonly SisLogEcommerceModulo sisLogEcommerceModulo = new();

        #endregion [ Variáveis ]

        /// <summary>
        /// filtro binds from the body, while usuario is a simple type and so, under
        /// [ApiController], is read from the query string.
        /// </summary>
        [HttpPost]
        [Route("ConsultaLog")]
        [ProducesResponseType(200, Type = typeof(List<SisLogPesquisaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SisLogPesquisaResult>> ConsutlaLog(SisLogEcommerceConsultaRequest filtro, int usuario)
        {
            try
            {
                return Ok(sisLogEcommerceModulo.ConsultaLog(filtro, usuario));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the error mapper becomes 500, matching the declared
                // failure response.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("GravaLogInformacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GravaLogInformacao(SisLogEcommerceGravaRequest log) {
            try
            {
                sisLogEcommerceModulo.GravarLog(log, EnumListaSeveridades.Informacao);

                return Ok("Log registrado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("GravaLogErro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GravaLogErro(SisLogEcommerceGravaRequest log)
        {
            try
            {
                // Takes the same request shape as GravaLogInformacao, and only the severity value
                // differs between the two routes.
                sisLogEcommerceModulo.GravarLog(log, EnumListaSeveridades.Erro);

                return Ok("Log registrado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

    }
}
