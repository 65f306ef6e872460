/*
 * Exposes HTTP endpoints for the DOME partner integration, each a thin wrapper that forwards
 * request data to one FatDomeModulo instance and returns its result with status 200. Every action
 * has the same catch block, which hands any exception to ExceptionManager.RetornaMensagemDeErro
 * and replies with the status code and body it produces. No action validates input itself, so bad
 * values surface as exceptions from the module or from conversion and take that same error path.
 */
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Models;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.Faturamento.Requests;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// The [controller] token is replaced by the class name without its Controller suffix, so these
    /// actions live under api/FatDome, for example api/FatDome/AtivarDome.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class FatDomeController : ControllerBase
    {
        /// <summary>
        /// Created inline rather than injected; since ASP.NET Core activates controllers per
        /// request by default, each request gets its own module instance.
        /// </summary>
        private readonly FatDomeModulo _modulo = new FatDomeModulo();

        /// <summary>
        /// Função ira ativar o DOME no cliente.
        /// </summary>
        [HttpGet]
        [Route("AtivarDome")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtivarDome([System.ComponentModel.DataAnnotations.Required] long cnpj)
        {
            try
            {
                // The cnpj value is bound from the query string as a long, and the module's return
                // value is sent unchanged as the 200 body.
                return Ok(_modulo.AtivarDome(cnpj));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, GetValueOrDefault falls back to
                // 500, so an unclassified failure is reported as a server error; every other
                // action repeats this pattern.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Função ira retornar operação com os parceiros 
        /// </summary>
        [HttpPost]
        [Route("ConfereDome")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Faturamento.Response.BodyConsultaNFe))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConfereDome([FromBody]Filial model)
        {
            try
            {
                // Only Empresa and Revenda from the body are used; should model arrive null, the
                // member access throws and is answered through the catch below.
                return Ok(_modulo.RealizarRotinas(model.Empresa, model.Revenda));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Função envia uma manifestacao da nota para o parceiro
        /// </summary>
        [HttpPost]
        [Route("EnviarManifestacaoDome")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Faturamento.Response.ResponseDomeManifesto))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EnviarManifesto([FromBody]FatDomeManifestoModel model)
        {
            try
            {
                // Convert.ToInt64 runs inside the try, so a Cnpj it cannot convert is answered
                // through the error mapping; when Cnpj is text, leading zeros are lost, e.g.
                // "01234567000189" becomes 1234567000189.
                return Ok(_modulo.EnviarManifesto(System.Convert.ToInt64(model.Cnpj), model.NumeroNota, model.SerieNota, model.TipoManifestacao));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Função consulta a lista de CT-e no parceiro
        /// </summary>
        [HttpPost]
        [Route("ConsultarListaCteDome")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConsultarCteDome([FromBody]MelveLin.Faturamento.Requests.ConsultaCteRequest model)
        {
            try
            {
                var retorno = _modulo.ConsultarListaCte(model);
                // An empty list is replaced by a plain message, so a 200 body may be either a
                // string or the list and callers must handle both; a null result would throw here
                // and go through the catch.
                if (retorno.Count == 0)
                {
                    return Ok("Nenhum documento encontrado");
                }
                return Ok(retorno);
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Função ira enviar um novo certificado para o parceiro
        /// </summary>
        [HttpPost]
        [Route("AtualizarCertificadoDome")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarCertificadoDome([FromBody]Filial model)
        {
            try
            {
                return Ok(_modulo.EnviarCertificadoAtualizado(model.Empresa, model.Revenda));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Função ira buscar cfops na tabela de consultas e validar se determinada nota consta os cfops
        /// </summary>
        [HttpPost]
        [Route("ConsultarNotaEntradaDome")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConsultarNotaEntradaDome([FromBody] ConsultaNFeDomeRequest model)
        {
            try
            {
                // The second argument is always an empty string from this endpoint.
                return Ok(_modulo.VerificaSeTemNotaDome(model, ""));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
