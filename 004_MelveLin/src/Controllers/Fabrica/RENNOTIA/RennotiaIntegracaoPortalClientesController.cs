/*
 * Exposes three endpoints for the RENNOTIA customer portal integration. A POST sends service
 * orders for an Empresa and Revenda pair through RennotiaIntegracaoPortalClientesModulo. A GET
 * returns default parameters for log queries, and a POST runs the log query with client-supplied
 * filters. Both log actions first build a RennotiaPortalClientesLogModulo bound to the Empresa and
 * Revenda, then call it. Each action creates its module per call and routes any exception through
 * ExceptionManager.RetornaMensagemDeErro.
 */
using System;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [Route("Fabrica/RENNOTIA/IntegracaoPortalClientes")]
    [ApiController]
    public class RennotiaIntegracaoPortalClientesController : ControllerBase
    {
        private const string rota = "Fabrica/RENNOTIA/IntegracaoPortalClientes";

        /// <summary>
        /// Endpoint para enviar uma OS para Portal de Clientes RENNOTIA
        /// [POST] /Fabrica/RENNOTIA/IntegracaoPortalClientes/EnviaOS/{Empresa}/{Revenda}    
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route
            ("EnviaOS/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EnviaOS(int Empresa, int Revenda)
        {
            try
            {
                RennotiaIntegracaoPortalClientesModulo modulo = new RennotiaIntegracaoPortalClientesModulo();

                // Empresa and Revenda come from the path as ints; non-numeric segments fail
                // binding, and [ApiController] replies 400 before this body runs. Whatever EnviaOS
                // returns becomes the 200 body.
                return Ok(modulo.EnviaOS(Empresa, Revenda));


            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        /// <summary>
        /// Endpoint para obter parâmetros default para consulta do log
        /// [GET] /Fabrica/RENNOTIA/IntegracaoPortalClientes/ObterParametrosConsultaLog/{empresa}/{revenda}
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterParametrosConsultaLog/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(RennotiaPortalClientesLogParametrosDefaultResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RennotiaPortalClientesLogParametrosDefaultResult> ObterParametrosConsultaLog(int empresa, int revenda)
        {
            try
            {
                RennotiaPortalClientesLogModulo modulo = new(empresa, revenda);
                // Default parameters are requested with no argument beyond the pair given to the
                // constructor.
                return Ok(modulo.ObterParametrosDefault());
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Endpoint para obter consulta de log
        /// [POST] /Fabrica/RENNOTIA/IntegracaoPortalClientes/ObterConsultaLog
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns> 
        [AcceptVerbs("POST")]
        [Route("ObterConsultaLog")]
        [ProducesResponseType(200, Type = typeof(RennotiaPortalClientesLogResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RennotiaPortalClientesLogResult> ObterConsultaLog(RennotiaPortalClientesLogRequest filtros)
        {
            try
            {
                // The module is built from the Empresa and Revenda inside the filter body, and
                // that same filtros object is then passed whole to ObterConsultaLog.
                RennotiaPortalClientesLogModulo modulo = new(filtros.Empresa, filtros.Revenda);
                return Ok(modulo.ObterConsultaLog(filtros));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Every catch maps the error the same way: the status code from
                // RetornaMensagemDeErro, or 500 when it has none, with its Value as the body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

    }
}
