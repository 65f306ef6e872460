/*
 * Exposes GerRevendaModulo queries over HTTP under Geral/GerRevenda. Each action builds a fresh
 * GerRevendaModulo, calls one of its methods and wraps the result in a 200 response, so nothing is
 * kept between calls. Every action shares the same failure path. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose status code and value become the response, with
 * 500 used when no code is set. Three actions reach SelRegistroGerRevenda and differ only in the
 * two extra arguments they pass.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/[controller]")]
    [ApiController]
    public partial class GerRevendaController : ControllerBase
    {
        /// <summary>
        /// Route(nameof(...)) makes the path segment equal to the method name, so renaming the
        /// method changes the URL clients call, here POST Geral/GerRevenda/SelRegistroEmpresa.
        /// Under ApiController, the GerRevendaModulo parameter is a complex type and is bound from
        /// the JSON body, so the module type doubles as the request filter.
        /// </summary>
        [HttpPost]
        [Route(nameof(SelRegistroEmpresa))]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]         
        public ActionResult<SelRegistro> SelRegistroEmpresa(GerRevendaModulo filtro)
        {
            try
            {
                // The instance that runs the query is new and separate from the bound filter
                // object, which is passed in only as data.
                return Ok(new GerRevendaModulo().SelRegistroEmpresa(filtro));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into a status code and a value, and
                // every action in this controller ends with these same two lines.
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status code falls back to 500, so an exception the manager does not
                // classify still reaches the client as a server error.
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpPost]
        [Route(nameof(SelRegistroRevenda))]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo filtro)
        {
            try
            {
                // This action passes 0 and false as the two extra arguments.
                // SelecionaEmpresasRevendas passes 10 and true, and
                // SelecionaEmpresasRevendasOrdenadas passes a computed value and false.
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(filtro, 0, false));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpPost]
        [Route(nameof(ObterFiliaisPaginado))]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<FiliaisPaginadoResultado>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FiliaisPaginadoResultado>> ObterFiliaisPaginado(SQLPaginacaoRequest<FiliaisPaginadoFiltro, FiliaisPaginadoDadosAdicionais> request)
        {
            try
            {
                // The request's two generic arguments carry the filter and the additional data,
                // and the module's result is returned as the SQLPaginacaoResultado declared for
                // the 200 response.
                return Ok(new GerRevendaModulo().ObterFiliaisPaginado(request));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// AcceptVerbs("POST") restricts this action to POST just as HttpPost does, and the path
        /// segment is again the method name.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route(nameof(SelecionaEmpresasRevendas))]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaEmpresasRevendas(GerRevendaModulo filtro)
        {
            try
            {
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(filtro, 10, true));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route(nameof(SelecionaEmpresasRevendasOrdenadas))]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaEmpresasRevendasOrdenadas(GerRevendaModulo filtro)
        {
            try
            {
                // The index is computed per user. RetornaIndice reads filtro.Usuario on one module
                // instance, and its result feeds SelRegistroGerRevenda on a second instance, so
                // the two calls share no object state. A null filtro would throw here and take the
                // catch path.
                int ind = new GerRevendaModulo().RetornaIndice(filtro.Usuario);
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(filtro, ind, false));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// Both ids come from the path, so GET Geral/GerRevenda/ObterCnpj/1/2 binds empresa 1 and
        /// revenda 2. The declared 204 matches ASP.NET Core's default of writing a null Ok value as
        /// No Content.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterCnpj/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(204)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterCnpj(int empresa, int revenda)
        {
            try
            {
                // Unlike the other actions, the ids go to the constructor and the answer is read
                // from that instance's CNPJ property.
                return Ok(new GerRevendaModulo(empresa, revenda).CNPJ);
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpGet("ListarRevendasDropDown/{empresa}/{usuario}/{revendaAplicacao}")]
        [ProducesResponseType(200, Type = typeof(List<ObterRevendaOrigemRS>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterRevendaOrigemRS>> ListarRevendasDropDown(int empresa, int usuario, int revendaAplicacao)
        {
            try
            {
                // The module takes usuario before empresa, the reverse of their order in the path,
                // so these two arguments must stay in this order when the call is edited.
                return Ok(new GerRevendaModulo().ListarRevendasDropDown(usuario, empresa, revendaAplicacao));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The URL segment BuscaMarcaGerRevenda comes from the literal template, not from the
        /// method name ObterMarca, so renaming the method leaves the route unchanged.
        /// </summary>
        [HttpGet("BuscaMarcaGerRevenda/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterMarca(int empresa, int revenda)
        {
            try
            {
                return Ok(new GerRevendaModulo().ObterMarca(empresa, revenda));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [HttpGet("ObterDadosEndereco/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(DadosEnderecoRevendaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosEnderecoRevendaModel> ObterDadosEndereco(int empresa, int revenda)
        {
            try
            {
                return Ok(new GerRevendaModulo().ObterDadosEndereco(empresa, revenda));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route(nameof(PermissaoTransferencia))]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> PermissaoTransferencia(int usuario)
        {
            try
            {
                return Ok(new GerRevendaModulo().PermissaoTransferencia(usuario));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
    }
}
