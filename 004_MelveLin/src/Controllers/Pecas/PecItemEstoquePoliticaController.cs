/*
 * Exposes HTTP endpoints for item stock policy records. Each action passes its bound input
 * straight to a module method and returns the result with 200. Most actions call the
 * PecItemEstoquePoliticaModulo held by the controller, while the resale list and the category
 * lookup call static module methods. No state passes between actions, so they can be called in any
 * order. Every action catches exceptions, and all but the resale list turn them into a response
 * through ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// The class route is put in front of each action route, so CalculaRentabilidade answers at
    /// Pecas/Cadastro/PecItemEstoquePolitica/CalculaRentabilidade.
    /// </summary>
    [Route("Pecas/Cadastro/PecItemEstoquePolitica")]
    [ApiController]
    public class PecItemEstoquePoliticaController : ControllerBase
    {
        private const string rota = "Pecas/Cadastro/PecItemEstoquePolitica";

        /// <summary>
        /// The module is built with each controller instance, and ASP.NET Core creates controllers
        /// per request by default, so requests do not share this module object.
        /// </summary>
        private readonly PecItemEstoquePoliticaModulo modulo = new PecItemEstoquePoliticaModulo();

        /// <summary>
        /// With ApiController and no binding attribute, the complex request is read from the
        /// request body. The response is the double returned by modulo.CalculaMargem, not a value
        /// computed here.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CalculaRentabilidade")]
        [ProducesResponseType(typeof(double), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<double> CalculaRentabilidade(CalculaMargemRequest request)
        {
            try
            {
                return Ok(this.modulo.CalculaMargem(request));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an ObjectResult, and its status code
                // and body are copied into the response.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped result has no status code, the response falls back to 500: a null
                // StatusCode with a message value gives 500 with that message as the body.
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// The empresa value comes from the last URL segment, so GET .../ObterListaRevendas/3
        /// passes 3 to the static ObterListaRevendas.
        /// </summary>
        [HttpGet("ObterListaRevendas/{empresa}")]
        [ProducesResponseType(typeof(List<ObterRevendaOrigemRS>), 200)]
        [ProducesResponseType(typeof(string),(int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel),(int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<List<ObterRevendaOrigemRS>> ObterListaRevendasOrigem(int empresa)
        {
            try
            {
                return Ok(PecItemEstoquePoliticaModulo.ObterListaRevendas(empresa));
            }
            catch (Exception ex)
            {
                // Unlike the other actions, any failure here returns 400 with the user message
                // from the shared Conexao instance, whatever kind of exception was thrown.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        /// <summary>
        /// FromForm binds the filters from form fields rather than a JSON body, so callers must
        /// post form data.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ListaRegistros")]
        [ProducesResponseType(typeof(List<PecItemPoliticaResult>), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<List<PecItemPoliticaResult>> ListaRegistrosPecItemEstoquePolitica([FromForm] MelveLin.DTO.Requests.Pecas.PecItemPoliticaRequest request)
        {

            try
            {
                // The eight filter fields are passed by position. Their order must match the
                // module method's parameters, because swapping two values of the same type would
                // still compile.
                return Ok(modulo.ObterListaPecItemEstoquePolitica(request.Empresa, request.Revenda, request.Marca, request.Grupo, request.Categoria, request.ItemEstoquePublico, request.Descricao, request.NotaEntrada));

            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// The posted form binds to one PecItemEstoquePoliticaModel, and the string the module
        /// returns is sent back as the 200 body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<string> CriaRegistroPecItemEstoquePolitica([FromForm] PecItemEstoquePoliticaModel registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroPecItemEstoquePolitica(registro));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// A batch of records described by one ItemPoliticaAtualizaRequest is updated in a single
        /// call to the module's Lote method, and the string it returns becomes the response.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AlteraRegistrosLote")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<string> AlteraRegistroPecItemEstoquePolitica([FromForm] ItemPoliticaAtualizaRequest registro)
        {
            try
            {

                return Ok(modulo.AlteraRegistroPecItemEstoquePoliticaLote(registro));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Returns the SelRegistro that modulo.SelRegistroGrupoPeca builds from the request body,
        /// without changing it.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroGrupoPecas")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<SelRegistro> SelRegistroGrupoPecas(GrupoPecaSelRegistro request)
        {

            try
            {
                return Ok(modulo.SelRegistroGrupoPeca(request));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Categories are resolved by the static PecCategoriaItensModulo instead of this
        /// controller's module. Only the success and unhandled-error responses are declared for
        /// this action.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroCategoriaPecas")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<SelRegistro> SelRegistroCategoriaPecas(MelveLin.DTO.Models.Pecas.CategoriaPecaSelRegistro request)
        {
            try
            {
                return Ok(PecCategoriaItensModulo.SelRegistroCategoriaPeca(request));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }


        /// <summary>
        /// Like the category action, this company lookup declares no input-validation response
        /// type, though its errors still get the status that RetornaMensagemDeErro chooses.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroEmpresa")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<SelRegistro> SelRegistroEmpresa(EmpresaSelRegistro request)
        {
            try
            {
                return Ok(modulo.SelRegistroEmpresa(request));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }


        /// <summary>
        /// This incoming-note lookup goes to modulo.SelRegistroNotaEntrada. The pricing controller
        /// exposes a route with the same name that is backed by its own module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroNotaEntrada")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), (int)BeltaroExceptionModelErrorType.InputValidation)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)BeltaroExceptionModelErrorType.UnhandledError)]
        public ActionResult<SelRegistro> SelRegistroNotaEntrada(NotaEntradaPecaSelRegistro request)
        {
            try
            {
                return Ok(modulo.SelRegistroNotaEntrada(request));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
    }
}
