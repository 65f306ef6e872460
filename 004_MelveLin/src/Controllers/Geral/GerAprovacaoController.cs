/*
 * Exposes approval endpoints. They find users who can approve, page through users and functions,
 * find a user's manager, record discount decisions and approval records, and list pending
 * approvals. Each action hands its work to GerAprovacaoModulo, UsuariosModulo or GerFuncaoModulo,
 * calling some static methods, using a shared instance or building a fresh one, and returns the
 * result as a 200 response. An exception is converted by ExceptionManager.RetornaMensagemDeErro
 * into a status code and body, with 500 used when no code is supplied. The actions are
 * independent, so no call order is required.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Responses.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    [Route($"{rota}")]
    [ApiController]
    public class GerAprovacaoController : ControllerBase
    {
        /// <summary>
        /// Used only by AprovaRejeitaDesconto, BuscaAprovacoesPendentes and GravaGerAprovacao; the
        /// other actions call static members or build their own module.
        /// </summary>
        private GerAprovacaoModulo _gerAprovacaoModulo = new GerAprovacaoModulo();
        /// <summary>
        /// Feeds the Route attribute above, so the class route is Geral/BuscaAprovacao even though
        /// the controller is named GerAprovacao.
        /// </summary>
        private const string rota = "Geral/BuscaAprovacao";

        [HttpGet]
        [Route("SelRegistroBuscaUsuarioAprovador/{usuarioLogado}/{codigoFuncao}/{somenteLogados}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBuscaUsuariosParaAprovacao(int usuarioLogado, int codigoFuncao, bool somenteLogados)
        {
            try
            {
                // Called statically on the module type, so the _gerAprovacaoModulo field plays no
                // part here; somenteLogados binds from the route as a bool, so only values such as
                // true or false are accepted.
                var retorno = GerAprovacaoModulo.SelRegistroBuscaUsuariosParaAprovacao(usuarioLogado, codigoFuncao, somenteLogados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when the exception manager supplies no status code; the 412
                // and 503 declared above can only arise through that mapping.
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpPost]
        [Route("BuscaUsuariosParaAprovacaoPaginada")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<UsuariosParaAprovacaoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<UsuariosParaAprovacaoModel>> BuscaUsuariosParaAprovacaoPaginada(
            SQLPaginacaoRequest<UsuariosParaAprovacaoFiltro, UsuariosParaAprovacaoRequest> request)
        {
            try
            {
                // A new UsuariosModulo is built for this call only; the request carries both the
                // filter and the paging settings, and the module returns one page of results.
                var retorno = new UsuariosModulo().BuscaUsuariosParaAprovacaoPaginada(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpGet]
        [Route("ObterGerenteUsuario/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(int?))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int?> ObterGerenteUsuario(int usuario)
        {
            try
            {
                // Static lookup whose declared result is int?, so when no manager is found the 200
                // response body is null.
                var gerente = UsuariosModulo.BuscaGerenteUsuario(usuario);

                return Ok(gerente);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpPost]
        [Route("BuscaFuncaoPaginada")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<FuncaoSimplificadaModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FuncaoSimplificadaModel>> BuscaFuncaoPaginada(SQLPaginacaoRequest<FuncaoSimplificadaModel, FuncaoSimplificadaModel> request)
        {
            try
            {
                // FuncaoSimplificadaModel serves as both the filter type and the data type of the
                // paging request.
                var confs = new GerFuncaoModulo().BuscaFuncaoPaginada(request);
                return Ok(confs);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpPost]
        [Route("AprovaRejeitaDesconto")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AprovaRejeitaDesconto(AprovaRejeitaDescontoRequest Payload)
        {
            try
            {
                // The string the module produces for the approve-or-reject decision is returned as
                // the response body.
                var confs = _gerAprovacaoModulo.AprovaRejeitaDesconto(Payload);
                return Ok(confs);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpGet]
        [Route("BuscaAprovacoesPendentes/{CodigoUsuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<BuscaAprovacoesPendentesResponse>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaAprovacoesPendentesResponse>> BuscaAprovacoesPendentes(int CodigoUsuario)
        {
            try
            {
                // The route value is wrapped in a request object because the module method takes a
                // BuscaAprovacoesPendentesRequest instead of a bare int.
                var retorno = _gerAprovacaoModulo.BuscaAprovacoesPendentes(new BuscaAprovacoesPendentesRequest()
                {
                    CodigoUsuario = CodigoUsuario,
                });
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpPost]
        [Route("GravaGerAprovacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GravaGerAprovacao(GerAprovacaoModel item)
        {
            try
            {
                _gerAprovacaoModulo.GravaGerAprovacao(item);
                // Success sends no body, so the 200 status alone signals that the record was
                // written.
                return Ok();
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
    }
}
