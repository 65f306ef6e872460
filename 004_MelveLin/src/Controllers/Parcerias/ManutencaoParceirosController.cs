/*
 * Exposes endpoints under "Parceiros/Manutencao" that set and read a public URL for one company
 * and reseller pair through GerRevendaModulo. Each request builds its own GerRevendaModulo from
 * the empresa and revenda values, so the two endpoints share no state inside this controller. Any
 * exception is passed to ExceptionManager, whose result supplies the status code and body.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Requests.Parcerias;
using MelveLin.DTO.Responses.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using MelveLin.Data.Modulos;
namespace MelveLin.Controllers.Parcerias
{
    [Route("Parceiros/Manutencao")]
    [ApiController]
    public partial class ManutencaoParceirosController : ControllerBase
    {

        /// <summary>
        /// The POST body carries Empresa, Revenda and Url; on success the response is a fixed
        /// confirmation text, not the stored value.
        /// </summary>
        [HttpPost]
        [Route("DefinirUrlPublica")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DefinirUrlPublica(DefinirUrlPublicaRequest definirUrlPublicaRequest)
        {
            try
            {
                new GerRevendaModulo(definirUrlPublicaRequest.Empresa, definirUrlPublicaRequest.Revenda)
                    .AtualizaUrlApiMelveLinPublica(definirUrlPublicaRequest.Url);
                return Ok("URL definida com sucesso.");
            }
            catch (Exception ex)
            {

                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable, so when the mapped error leaves it unset the reply falls
                // back to 500 and a failure can never come back as 200.
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Both keys come from the route, so a call to ObterUrlPublica/1/2 reads the URL for
        /// empresa 1 and revenda 2.
        /// </summary>
        [HttpGet]
        [Route("ObterUrlPublica/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterUrlPublica(int empresa, int revenda)
        {
            try
            {
                return Ok(new GerRevendaModulo(empresa, revenda).UrlApiMelveLinPublica);
            }
            catch (Exception ex)
            {

                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

    }
}
