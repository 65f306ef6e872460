/*
 * Groups partner endpoints under "Parcerias": a status probe and a lookup of a client's open
 * quotes. The lookup calls MovisisModulo from MelveLin.Application.Parcerias.Modulo and logs each
 * call with CNPUtils.GravaLogRequest. Both success and failure are logged, and errors are mapped
 * by ExceptionManager with 500 as the default status.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Parcerias
{
    [Route("Parcerias")]
    [ApiController]
    public partial class ParceriasController : ControllerBase
    {
        /// <summary>
        /// This endpoint computes no status. It always answers 200 with an empty body.
        /// </summary>
        [HttpGet]
        [Route("ObterStatusIntegracaoEcommerce")]
        [ProducesResponseType(typeof(ActionResult), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult ObterStatusIntegracaoEcommerce()
        {
            try
            {
                return Ok();
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// All four keys come from the route. For example,
        /// ConsultaOrcamentosAbertosCliente/1/2/300/45 asks for open quotes of client 45, contact
        /// 300, in empresa 1 and revenda 2.
        /// </summary>
        [HttpGet]
        [Route("ConsultaOrcamentosAbertosCliente/{empresa}/{revenda}/{contato}/{idCliente}")]
        [ProducesResponseType(typeof(List<MovisisOrcamentoResponseModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<MovisisOrcamentoResponseModel>> ConsultaOrcamentosAbertosCliente(int empresa, int revenda, long contato, int idCliente)
        {
            try
            {
                // The type is fully qualified because it is a different MovisisModulo from the one
                // in the imported MelveLin.Parcerias.Modulo namespace, and it takes no constructor
                // argument.
                List<MovisisOrcamentoResponseModel> retorno = new MelveLin.Application.Parcerias.Modulo.MovisisModulo().ObterOrcamentosAbertosCliente(empresa, revenda, contato, idCliente);

                // Because this GET has no body, the four route values are written as a readable
                // line in place of a request payload.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {empresa} / Revenda: {revenda} / Contato: {contato} / idCliente: {idCliente}", JsonConvert.SerializeObject(retorno), "", pasta: "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Here retorno is the mapped error, so the log stores the serialized error result
                // rather than the exception message.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {empresa} / Revenda: {revenda} / Contato: {contato} / idCliente: {idCliente}", JsonConvert.SerializeObject(retorno), "", pasta: "log", false);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }
    }
}
