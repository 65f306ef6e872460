/*
 * Routes eight HTTP actions under the IntegracaoEquals prefix to three module instances; the
 * [controller] token drops the Controller suffix. FTP upload and download go to EqualsCoreModulo,
 * the initial establishment data goes to GerRevendaModulo, and client and establishment lookups
 * and registrations go to EqualsModulo. Each action is a single pass-through call wrapped in the
 * same try/catch, so the controller adds no rules and holds no state beyond those fields. Every
 * failure ends in StatusCode with the mapped status, or with 500 when none is given.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("[controller]")]
    [ApiController]
    public class IntegracaoEqualsController : ControllerBase
    {
        /// <summary>
        /// The three modules are built per controller instance. EqualsModulo serves five of the
        /// eight actions: the dropdown, the two lookups and the two registrations.
        /// </summary>
        private readonly EqualsModulo _modulo = new EqualsModulo();
        private readonly GerRevendaModulo _gerRevendaModulo = new GerRevendaModulo();
        /// <summary>
        /// Only the two FTP actions, EnviaFtpParaEquals and RecebeFtpParaEquals, use this instance.
        /// </summary>
        private readonly EqualsCoreModulo equalsCore = new EqualsCoreModulo();

        /// <summary>
        /// [ApiController] binds the complex EnviaFtpEqualsModel from the request body. If model
        /// validation fails, it returns 400 on its own before this method runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("EnviaFtpParaEquals")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviaFtpParaEquals(EnviaFtpEqualsModel model)
        {
            try
            {
                // The second argument is fixed to false for every upload made through this
                // endpoint, so callers have no way to change it.
                return Ok(equalsCore.RequisicaoFTPUpload(model, false));
            }
            catch (Exception ex)
            {
                // Maps the exception to a status and a BeltaroExceptionModel body, so callers get
                // the same error shape from every action.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The ?? falls back to 500 only when the mapped error carries no status, so a
                // mapped 400 passes through unchanged.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// Download takes no body; empresa and revenda come from the two route segments. For
        /// example, GET IntegracaoEquals/RecebeFtpParaEquals/1/3 binds empresa=1 and revenda=3. A
        /// non-numeric segment fails int binding, and [ApiController] answers 400 without calling
        /// the module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RecebeFtpParaEquals/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RecebeFtpParaEquals(int empresa, int revenda)
        {
            try
            {
                return Ok(equalsCore.RequisicaoFTPDownload(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// The route text ObterEstabelecimentoParaCadastroInicial differs from the method name
        /// ObterEstabelecimentoInicial. Clients call the route text, so renaming the method leaves
        /// the URL unchanged, while editing the route breaks existing callers.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterEstabelecimentoParaCadastroInicial/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(DadosRevendaModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosRevendaModel> ObterEstabelecimentoInicial(int empresa, int revenda)
        {
            try
            {
                // Reads from GerRevendaModulo rather than from the EqualsModulo used by the
                // neighbouring actions.
                return Ok(_gerRevendaModulo.ObterInformacoesRevenda(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// Declares the same IList&lt;EqualsEstabelecimentosModel&gt; response as
        /// ConsultarEstabelecimentos but calls a different module method, ObterDropdownRevenda.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterDropdownRevenda/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<EqualsEstabelecimentosModel>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<EqualsEstabelecimentosModel>> ObterDropdownRevenda(int empresa, int revenda)
        {
            try
            {
                return Ok(_modulo.ObterDropdownRevenda( empresa,  revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ConsultarClienteCadastrado/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ClienteEqualsResponse))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteEqualsResponse> ConsultarCliente(int empresa, int revenda)
        {
            try
            {
                return Ok(_modulo.ConsultarCliente(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ConsultarEstabelecimentos/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<EqualsEstabelecimentosModel>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<EqualsEstabelecimentosModel>> ConsultarEstabelecimentos(int empresa, int revenda)
        {
            try
            {
                return Ok(_modulo.ConsultarEstabelecimentos(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// The request is bound from the body while empresa and revenda come from the route. One
        /// POST to IntegracaoEquals/CadastrarCliente/1/3 therefore carries both, with empresa=1 and
        /// revenda=3.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CadastrarCliente/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastrarCliente(InformacaoCadastro request, int empresa, int revenda)
        {
            try
            {
                return Ok(_modulo.CadastrarCliente(request, empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// Takes a single EqualsEstabelecimentosModel in the body, while ConsultarEstabelecimentos
        /// returns a list of the same type.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CadastrarEstabelecimentos/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastrarEstabelecimentos(EqualsEstabelecimentosModel request, int empresa, int revenda)
        {
            try
            {
                return Ok(_modulo.CadastrarEstabelecimentos(request, empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
