/*
 * Exposes HTTP endpoints under the Alcadas route, each forwarding to one method of an
 * AlcadasModulo instance and wrapping its return value in a 200 response. Failures all follow one
 * path: the exception goes to ExceptionManager.RetornaMensagemDeErro, and its StatusCode and Value
 * become the response, with a fallback code when that StatusCode is null. Only AutorizaTitulo is a
 * POST that takes a request object, and only GetDocumentoVinculado reads its input from the URL.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Requests.Financeiro.Alcadas;
using MelveLin.DTO.Results.Financeiro.Alcadas;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro
{
    [Route("Alcadas")]
    [ApiController]
    public class AlcadasController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so this initializer gives each
        /// request its own AlcadasModulo.
        /// </summary>
        public AlcadasModulo _modulo = new AlcadasModulo();

        [AcceptVerbs("GET")]
        [Route("GetEmpresas")]
        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [ProducesResponseType(200, Type = typeof(GerEmpresaAlcadaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GerEmpresaAlcadaResult> GetEmpresa()
        {
            try
            {
                return Ok(_modulo.GetEmpresa());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to a result whose nullable StatusCode
                // and Value shape the response; every action here repeats this step.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500 here, so an exception that maps to no code
                // is answered with 500 and the mapped Value as the body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetRevendas")]
        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [ProducesResponseType(200, Type = typeof(GerRevendaAlcadasResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GerRevendaAlcadasResult> GetRevendas()
        {
            try
            {
                return Ok(_modulo.GetRevenda());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no code, this action falls back to 400 rather
                // than 500, as GetTitulos and GetCentroCusto also do.
                return StatusCode(result.StatusCode ?? 400, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetTitulos")]
        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [ProducesResponseType(200, Type = typeof(List<TituloAlcadaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TituloAlcadaResult>> GetTitulos()
        {
            try
            {
                return Ok(_modulo.GetTitulos());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 400, result.Value);
            }
        }


        /// <summary>
        /// [ApiController] binds a complex parameter like AprovacaoAlcadaRequest from the request
        /// body, and a binding or validation failure gets an automatic 400 before the action runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AutorizaTitulo")]
        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AutorizaTitulo(AprovacaoAlcadaRequest Aprovacao)
        {
            try
            {
                _modulo.AutorizaTitulo(Aprovacao);
                // The module call returns nothing to the caller, so any call that does not throw
                // gets this fixed text.
                return Ok("Título Atualizado!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        [AcceptVerbs("GET")]
        [Route("GetCentroCusto")]
        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [ProducesResponseType(200, Type = typeof(CtbCentroCustoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CtbCentroCustoModel> GetCentroCusto()
        {
            try
            {
                return Ok(_modulo.GetCentroCustoLista());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 400, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("Usuarios")]
        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [ProducesResponseType(200, Type = typeof(UsuarioAlcadaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<UsuarioAlcadaResult>> ListaUsuarios()
        {
            try
            {
                return Ok(_modulo.GetUsuarios());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        /// <summary>
        /// Each route segment binds by name to the parameter of the same name; Cliente, Empresa and
        /// Revenda must parse as int and Titulo as long, or [ApiController] answers 400 before the
        /// action runs, while Duplicata and Tipo arrive as raw strings.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetDocumentoVinculado/{Cliente}/{Duplicata}/{Empresa}/{Revenda}/{Tipo}/{Titulo}")]
        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(404, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GetDocumentoVinculado(int Cliente, string Duplicata, int Empresa, int Revenda, string Tipo, long Titulo)
        {
            try
            {
                // A 404 or 412 reaches the client only if the exception thrown here maps to that
                // code in RetornaMensagemDeErro.
                return Ok(_modulo.GetDocumentoVinculado(Cliente, Duplicata, Empresa, Revenda, Tipo, Titulo));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
