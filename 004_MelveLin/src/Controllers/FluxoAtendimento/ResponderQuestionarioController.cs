/*
 * Exposes the HTTP endpoints under FluxoAtendimento/ResponderQuestionario that support answering a
 * questionnaire. Most POST lookups follow one path: the module builds a SelRegistro from the
 * posted filter, execute() runs it, and the executed object is returned with 200. The other
 * actions list users, read a default questionnaire number, and insert or update an answer. Most
 * actions go through the single ResponderQuestionarioModulo field, while SelecionaQuestionario
 * calls a static CacQuestionarioModulo method and GetUsuarioEncaminhar creates a GerUsuario.
 * Errors are mostly mapped by ExceptionManager.RetornaMensagemDeErro, but GetUsuarioEncaminhar and
 * GravarRespostaQuestionario answer 400 in their own ways.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/ResponderQuestionario")]
    [ApiController]
    public partial class ResponderQuestionarioController : ControllerBase
    {
        /// <summary>
        /// The field initializer creates the module whenever the controller is constructed, so
        /// actions share it only within one controller instance; nothing is injected.
        /// </summary>
        readonly ResponderQuestionarioModulo QuestionarioModulo = new();

        /// <summary>
        /// Looks up contacts for the posted FatClienteContatoSelRegistro filter, which is bound
        /// from the request body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaContato")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaContato(FatClienteContatoSelRegistro pFiltro)
        {
            try
            {
                SelRegistro sel = QuestionarioModulo.SelecionaContato(pFiltro);
                // The module only builds the selection; execute() runs before Ok, so the client
                // receives the object after it has run.
                sel.execute();

                return Ok(sel);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into an ObjectResult; its status code
                // is reused, or 500 when it has none, and its Value becomes the response body.
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }


        /// <summary>
        /// Same build, execute and return path as SelecionaContato, filtered by a
        /// GerMotivoSelRegistro.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaMotivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaMotivo(GerMotivoSelRegistro pFiltro)
        {
            try
            {
                SelRegistro sel = QuestionarioModulo.SelecionaMotivo(pFiltro);
                sel.execute();

                return Ok(sel);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }


        /// <summary>
        /// The posted filter is typed as CacQuestionarioModulo itself, so the body binds to that
        /// class rather than to a SelRegistro filter type.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaQuestionario")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaQuestionario(CacQuestionarioModulo pFiltro)
        {
            try
            {
                // Calls the static builder directly instead of the shared module, passing two
                // false flags and the column header list "Código;Descrição", separated by a
                // semicolon.
                SelRegistro sel = CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro, false,"Código;Descrição", false);
                sel.execute();

                return Ok(sel);
            }
            catch (Exception ex)
            {
                // Same error mapping as the other lookups: the mapped status, or 500 when none is
                // set.
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        /// <summary>
        /// The route segment SelecionaNroOS is what clients call; the method name
        /// SelecionaOSQuestionario is not part of the URL.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaNroOS")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaOSQuestionario(OfiOrdemServicoSelRegistro pFiltro)
        {
            try
            {
                // The module builds the selection from an OfiOrdemServicoSelRegistro, and it runs
                // on the next line.
                SelRegistro sel = QuestionarioModulo.SelecionaNroOS(pFiltro);
                sel.execute();

                return Ok(sel);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        /// <summary>
        /// Clients reach this action as SelecionaPlaca; the filter is an
        /// OfiFichaProprietarioSelRegistro.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaPlaca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaPlacaQuestionario(OfiFichaProprietarioSelRegistro pFiltro)
        {
            try
            {
                SelRegistro sel = QuestionarioModulo.SelecionaPlacaQuestionario(pFiltro);
                sel.execute();

                return Ok(sel);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        /// <summary>
        /// Clients reach this action as SelecionaVeiculo; the filter is a VeiVeiculoSelRegistro.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaVeiculo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaVeiculoQuestionario(VeiVeiculoSelRegistro pFiltro)
        {
            try
            {
                SelRegistro sel = QuestionarioModulo.SelecionaVeiculoQuestionario(pFiltro);
                sel.execute();

                return Ok(sel);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        /// <summary>
        /// Looks up contacts from a FatMovimentoCapaSelRegistro filter rather than the
        /// client-contact filter that SelecionaContato uses.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaContatoPeca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaContatoPeca(FatMovimentoCapaSelRegistro pFiltro)
        {
            try
            {
                SelRegistro sel = QuestionarioModulo.SelecionaContatoPeca(pFiltro);
                sel.execute();

                return Ok(sel);
            }
            catch (Exception ex)
            {
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda come from the path and bind as int; because of [ApiController], a
        /// segment that cannot bind produces an automatic 400 before this method runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetUsuarioEncaminhar/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<UsuarioInfoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<UsuarioInfoModel>> GetUsuarioEncaminhar(int Empresa, int Revenda)
        {
            try
            {
                // A new GerUsuario is created on each call; this action does not use the shared
                // module.
                var usuario = new GerUsuario();

                // The list returned by ObterUsuariosRespQuestionario for the given Empresa and
                // Revenda is sent back as it is.
                return Ok(usuario.ObterUsuariosRespQuestionario(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // Unlike the lookups, any exception here becomes a 400 whose body is only the
                // exception message; ExceptionManager is not used.
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Updates an existing answer through a PUT; the MethodGroup value is attached as it
        /// stands.
        /// </summary>
        [MethodGroup("Catalogo.Veiculos.CRM")]
        [AcceptVerbs("Put")]
        [Route("AlteraRespostaQuestionario")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutRespostaQuestionario(CacRespostaQuestModel model)
        {
            try
            {
                // On success the reply is a fixed text, "Reposta de Questionário alterado com
                // sucesso!", built with string.Format.
                QuestionarioModulo.PutRespostaQuestionario(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Reposta de Questionário"));
            }
            catch (Exception ex)
            {
                // Errors from the update go through the same ExceptionManager mapping, with 500 as
                // the fallback status.
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }

        /// <summary>
        /// Inserts a new answer; it takes the same CacRespostaQuestModel as the PUT but calls the
        /// module's Post method.
        /// </summary>
        [MethodGroup("Catalogo.Veiculos.CRM")]
        [AcceptVerbs("POST")]
        [Route("GravarRespostaQuestionario")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarRespostaQuestionario(CacRespostaQuestModel model)
        {
            try
            {
                // On success the reply reads "Reposta de Questionário inserido(a) com sucesso!".
                QuestionarioModulo.PostRespostaQuestionario(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Reposta de Questionário"));
            }
            catch (Exception ex)
            {
                // This error path differs from the others: the Conexao instance converts the
                // exception into a list of user-facing messages, with an empty string as the
                // second argument.
                List<string> Mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                // The status is fixed at 400 whatever the exception was, and the body is the
                // message list rather than a single string.
                return StatusCode(400, Mensagem);
            }
        }

        /// <summary>
        /// [HttpGet] matches GET in the same way as AcceptVerbs("GET") on GetUsuarioEncaminhar;
        /// both route values bind as int.
        /// </summary>
        [HttpGet]
        [Route("GetQuestionarioPadrao/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(int))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> GetQuestionarioPadrao(int empresa, int revenda)
        {
            try
            {
                // The module returns the default questionnaire number for the empresa and revenda
                // pair, and it is sent back unchanged as the body.
                var questionarioPadrao = QuestionarioModulo.GetQuestionarioPadrao(empresa, revenda);
                return Ok(questionarioPadrao);
            }
            catch (Exception ex)
            {
                // Errors use the shared ExceptionManager mapping, with 500 when the result carries
                // no status code.
                ObjectResult objret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objret.StatusCode ?? 500, objret.Value);
            }
        }
    }
}
