/*
 * Records and queries LGPD log entries and looks up a client code by CPF, and each action creates
 * its own GerLogLgpdModulo to delegate to. When a call fails, the exception goes to
 * ExceptionManager.RetornaMensagemDeErro. The action then replies with the status code that call
 * reports, or 500 if it reports none, and sends no response body.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("GerLogLgpd")]
    [ApiController]
    public class GerLogLgpdController : ControllerBase
    {

        [HttpPost]
        [Route("Gravar")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult GravaLog(GerLogLgpdFiltro Items)
        {
            // The module is built before the try, so only exceptions thrown from GravaLog itself
            // go through the mapping below.
            var ModuloLog = new GerLogLgpdModulo();

            try
            {
                
                 // Only Items.Filtro is handed to the module, not the wrapper object.
                 ModuloLog.GravaLog(Items.Filtro);

                return Ok("Gravado com sucesso!");
            }
            catch (Exception e)
            {
                var statusCode = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(statusCode.StatusCode ?? 500);
            }
        }

        [HttpGet]
        [Route("Buscar/{Empresa}/{Revenda}/{Cliente}")]
        [ProducesResponseType(typeof(GerLogLgpdFiltro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<GerLogLgpdFiltro> BuscaLog(int Empresa, int Revenda, int Cliente, DateTime? data_inicio = null, DateTime? data_fim = null)
        {
            var ModuloLog = new GerLogLgpdModulo();

            try
            {
               
                GerLogLgpdFiltro Result = ModuloLog.BuscaLog(Empresa,Revenda,Cliente,data_inicio, data_fim);
                return Ok(Result);
            }
            catch (Exception e)
            {
                var statusCode = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(statusCode.StatusCode ?? 500);
            }
        }

        [HttpGet]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [Route("BuscaCodCliente/{Cpf}")]
        [ProducesResponseType(typeof(int), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<int> BuscaCodCliente(string Cpf)
        {
            try
            {
                // Here the module is created inside the try, so a failure while building it is
                // also mapped to a status code.
                var ModuloLog = new GerLogLgpdModulo();

                // Cpf is taken from the path as a string and passed on unchanged. The int the
                // module returns is sent with 200.
                return Ok(ModuloLog.BuscaCodCliente(Cpf));
            }
            catch (Exception e)
            {
                var statusCode = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(statusCode.StatusCode ?? 500);
            }
        }

    }
}
