/*
 * Exposes POST endpoints under Fabrica/VW that pass a DadosFabricaModel to one of six
 * AutoserviceModulo transmit methods and return the resulting string, plus endpoints that list and
 * update detailed SisLog entries and select users by company and dealer. Every action follows the
 * same shape: it calls into a module inside a try block and returns 200 with the result. Any
 * exception goes to ExceptionManager.RetornaMensagemDeErro, and the status code and body it builds
 * become the HTTP response.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Requests.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.Fabrica.VW
{
    /// <summary>
    /// The action routes below are appended to this prefix, so the first action answers at
    /// Fabrica/VW/TrasmitirNfe.
    /// </summary>
    [Route("Fabrica/VW")]
    [ApiController]

    public class AutoserviceController : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        /// <summary>
        /// Only the six transmit actions use this instance; the SisLog actions build their own
        /// module on each call.
        /// </summary>
        private readonly AutoserviceModulo _autoserviceModulo;

        /// <summary>
        /// The constructor has no parameters, so the framework can create the controller without
        /// any injected services.
        /// </summary>
        public AutoserviceController()
        {
            // The module is created directly, so nothing is shared with other controller instances
            // through it.
            _autoserviceModulo = new AutoserviceModulo();
        }

        [Route("TrasmitirNfe")]
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult TrasmitirNFe(DadosFabricaModel dados)
        {
            try
            {
                // Whatever string the module returns becomes the 200 body as is; this action makes
                // no check on it.
                string retorno = _autoserviceModulo.TransmitirNfe(dados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // Any exception thrown by the module, or by a null dereference inside the try, is
                // turned here into an ObjectResult carrying a status code and an error body.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the ObjectResult has no status code, 500 is used; a status code that is set,
                // such as 412, is passed through unchanged.
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Same flow as TrasmitirNFe, but it calls TransmitirCk3; the error mapping is identical.
        /// </summary>
        [Route("TrasmitirCK3")]
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult TrasmitirCK3(DadosFabricaModel dados)
        {
            try
            {
                // Only the module method differs from the other transmit actions; the input model
                // type is the same.
                string retorno = _autoserviceModulo.TransmitirCk3(dados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Same flow as the other transmit actions, calling TransmitirCk4.
        /// </summary>
        [Route("TrasmitirCK4")]
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult TrasmitirCK4(DadosFabricaModel dados)
        {
            try
            {
                string retorno = _autoserviceModulo.TransmitirCk4(dados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Same flow, calling TransmitirCk5.
        /// </summary>
        [Route("TrasmitirCK5")]
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult TrasmitirCK5(DadosFabricaModel dados)
        {
            try
            {
                string retorno = _autoserviceModulo.TransmitirCk5(dados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Same flow, calling TransmitirCk6.
        /// </summary>
        [Route("TrasmitirCK6")]
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult TrasmitirCK6(DadosFabricaModel dados)
        {
            try
            {
                string retorno = _autoserviceModulo.TransmitirCk6(dados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Same flow, calling TransmitirCk7.
        /// </summary>
        [Route("TrasmitirCK7")]
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult TrasmitirCK7(DadosFabricaModel dados)
        {
            try
            {
                string retorno = _autoserviceModulo.TransmitirCk7(dados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Retorna lista detalhada dos logs
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("ObterSisLogDetalhado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<ObterSisLogDetalhado>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterSisLogDetalhado>> ObterSisLogDetalhado(SisLogDetalhadoModel model)
        {
            try
            {
                // A new SisLogDetalhadoModulo is built for this call, and its list is returned as
                // the 200 body without being changed.
                return Ok(new MelveLin.Fabrica.VW.Modulo.SisLogDetalhadoModulo().ObterSisLogDetalhado(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Atualiza Status do SisLog Detalhado
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [AcceptVerbs(WebRequestMethods.Http.Put)]
        [Route("UpdateSituacaoSisLogDetalhado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult UpdateSituacaoSisLogDetalhado(UpdateSituacaoSisLogDetalhadoModel model)
        {
            try
            {
                // Also builds its own module instance; whatever UpdateSituacaoSisLogDetalhado
                // returns becomes the 200 body.
                return Ok(new MelveLin.Fabrica.VW.Modulo.SisLogDetalhadoModulo().UpdateSituacaoSisLogDetalhado(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// HttpPost sets both the verb and the route here, unlike the actions above, which use
        /// Route together with AcceptVerbs.
        /// </summary>
        [HttpPost("SelRegistroUsuarios")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> BuscaSelRegistroSisLogUsuarios(SelRegistroPesquisaUsuarioRequest filtro)
        {
            try
            {
                // Passes the filter's company list, dealer list and user to GerUsuario with two
                // arguments fixed at false. A null filtro throws inside the try and so goes
                // through the same error mapping.
                return Ok(new GerUsuario().SelecionarUsuarioEmpresas(filtro.Empresas, filtro.Revendas, filtro.Usuario, false, false));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
