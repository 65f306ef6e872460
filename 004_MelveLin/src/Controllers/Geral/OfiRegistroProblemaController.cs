/*
 * Exposes HTTP endpoints under Oficina/Cadastro/Diagnosticos to read, create, change and delete
 * records and the parts and service kits tied to them, plus combo lookups and a next-number query.
 * Every action is a thin pass-through: it hands its route or body values to one of three module
 * objects held in fields and wraps the module's result in 200 OK. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose status code and value become the error response,
 * with 500 when no status is set. The controller holds no state beyond those module instances and
 * imposes no call order of its own.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    /// <summary>
    /// Each action's template is appended to this prefix, so GetKitPecas with empresa 1 and kit 25
    /// is reached at GET Oficina/Cadastro/Diagnosticos/GetKitPecas/1/25; [ApiController] binds
    /// complex parameters from the JSON body and answers invalid model state with 400 before the
    /// action body runs.
    /// </summary>
    [Route("Oficina/Cadastro/Diagnosticos")]
    [ApiController]
    public class OfiRegistroProblemaController : ControllerBase
    {
        /// <summary>
        /// The modules are built with the controller instead of being injected, and ASP.NET Core
        /// creates a controller per request by default, so each request works with fresh instances;
        /// this one serves every action except GetKit, InserirKitDescricao and BuscaProximoNumero.
        /// </summary>
        private readonly OfiRegistroProblemaModulo modulo = new OfiRegistroProblemaModulo();
        /// <summary>
        /// Used only by GetKit and InserirKitDescricao.
        /// </summary>
        private readonly PecKitModulo moduloPecKitModulo = new PecKitModulo();
        /// <summary>
        /// Used only by BuscaProximoNumero.
        /// </summary>
        private readonly FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();

        #region GetKits

        /// <summary>
        /// The ProducesResponseType attributes only describe possible responses for API description
        /// tools; they do not change what the action returns.
        /// </summary>
        [HttpGet("GetKitPecas/{empresa}/{kit}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GetKitPecas))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetKitPecas>> GetKitPecas(int empresa, int kit)
        {
            try
            {
                // The module result is passed through untouched; if it is null, the default output
                // formatters answer 204 No Content instead of 200.
                return Ok(this.modulo.GetKitPecas(empresa, kit));
            }
            catch (System.Exception ex)
            {
                // Catching System.Exception sends every failure, including ones raised for
                // parameter values the module rejects, through RetornaMensagemDeErro; a null
                // StatusCode falls back to 500 and Value becomes the response body.
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }

        [HttpGet("GetKitServico/{empresa}/{kit}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GetKitServico))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetKitServico>> GetKitServico(int empresa, int kit)
        {
            try
            {
                // Same route shape and error mapping as GetKitPecas, but it asks the module for
                // the kit's services rather than its parts.
                return Ok(this.modulo.GetKitServico(empresa, kit));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion

        #region Combos

        /// <summary>
        /// The route name differs from the module method it calls (GetLocalizacao), so a search for
        /// GetCampoLocalizacao will not find the module side.
        /// </summary>
        [HttpGet("GetCampoLocalizacao/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GetLocalizacao))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetLocalizacao>> GetCampoLocalizacao(int empresa)
        {
            try
            {
                return Ok(this.modulo.GetLocalizacao(empresa));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }

        [HttpGet("GetCampoModelo/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GetModelo))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetModelo>> GetCampoModelo(int empresa)
        {
            try
            {
                // Only empresa is taken from the route, so GET .../GetCampoModelo/3 asks for the
                // list of empresa 3; like GetCampoLocalizacao it calls a module method with a
                // different name.
                return Ok(this.modulo.GetModelo(empresa));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }

        [HttpGet("GetKit/{empresa}/{kit}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(PecKitModel))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecKitModel>> GetKit(int empresa, int kit)
        {
            try
            {
                // Unlike the other kit lookups, this one goes to PecKitModulo, with null as its
                // third argument.
                return Ok(this.moduloPecKitModulo.GetPecKit(empresa, kit, null));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion

        #region Insert
        [HttpPost("InserirKitDescricao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirKitDescricao(GravarKitModel dadosOrigem)
        {
            try
            {
                // GravarKit's outcome is not returned: success means only that it did not throw,
                // and the reply is then always the fixed text "Kit inserido(a) com sucesso!" built
                // by the string.Format below.
                this.moduloPecKitModulo.GravarKit(dadosOrigem);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Kit"));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion

        #region Selects
        /// <summary>
        /// The search is a POST so that the ConsultaOfiRegistroProblema filter object can travel in
        /// the JSON body instead of the route.
        /// </summary>
        [HttpPost("PesquisarOfiRegistroProblema")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiRegistroProblemaModel))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiRegistroProblemaModel>> PesquisarOfiRegistroProblema(ConsultaOfiRegistroProblema dadosOrigem)
        {
            try
            {
                return Ok(this.modulo.GetOfiRegistroProblema(dadosOrigem));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion

        #region Inserts
        [HttpPost("InserirRegistroPloblema")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirRegistroPloblema(OfiRegistroProblemaBaseModel dadosOrigem)
        {
            try
            {
                // The body binds to OfiRegistroProblemaBaseModel, while AlterarRegistroPloblema
                // takes the full OfiRegistroProblemaModel; the string from PostOfiRegistroProblema
                // is sent back unchanged as the reply text.
                return Ok(this.modulo.PostOfiRegistroProblema(dadosOrigem));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion

        #region Alterar
        [HttpPut("AlterarRegistroPloblema")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarRegistroPloblema(OfiRegistroProblemaModel dadosOrigem)
        {
            try
            {
                // The reply text comes from PutOfiRegistroProblema, not from the controller,
                // unlike the kit deletes below, which answer with a fixed message.
                return Ok(this.modulo.PutOfiRegistroProblema(dadosOrigem));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion

        #region Deletar
        /// <summary>
        /// DELETE .../DeletarRegistroPloblema/1/40 binds empresa 1 and problema 40; values that are
        /// not integers fail route binding and never reach the module.
        /// </summary>
        [HttpDelete("DeletarRegistroPloblema/{empresa}/{problema}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarRegistroPloblema(int empresa, int problema)
        {
            try
            {
                return Ok(this.modulo.DeleteOfiRegistroProblema(empresa, problema));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }

        /// <summary>
        /// unidadeTempo binds as a double, and route values are parsed with the invariant culture,
        /// so a fraction needs a dot, as in .../DeletarKitServico/1/10/25/1.5, which gives servicio
        /// 10, kit 25 and unidadeTempo 1.5.
        /// </summary>
        [HttpDelete("DeletarKitServico/{empresa}/{servicio}/{kit}/{unidadeTempo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteKitServico(int empresa, int servicio, int kit, double unidadeTempo)
        {
            try
            {
                this.modulo.DeleteKitServico(empresa, servicio, kit, unidadeTempo);
                // The module's result is not used; once the call returns without throwing, the
                // reply is always "Serviço excluído(s) com sucesso!".
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Serviço"));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }

        /// <summary>
        /// This route starts with kit and not with empresa, so .../DeletarKitPeca/25/1/300/2 gives
        /// kit 25, empresa 1, itemEstoque 300 and quantidade 2; swapping the first two segments
        /// silently targets another record.
        /// </summary>
        [HttpDelete("DeletarKitPeca/{kit}/{empresa}/{itemEstoque}/{quantidade}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteKitPeca(int kit, int empresa, int itemEstoque, double quantidade)
        {
            try
            {
                // Arguments are passed in the route's order, kit before empresa, and the reply is
                // always the fixed text "Peça excluído(s) com sucesso!".
                this.modulo.DeleteKitPecas(kit, empresa, itemEstoque, quantidade);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Peça"));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion

        #region GetGerNumerador
        /// <summary>
        /// The route placeholders are capitalized like the parameter names, but binding is
        /// case-insensitive in either case.
        /// </summary>
        [HttpGet("BuscaProximoNumero/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(long))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<long> BuscaProximoNumero(int Empresa, int Revenda)
        {
            try
            {
                // Only Empresa and Revenda come from the caller; the strings "PROBLEMA" and
                // "OFI_PROBLEMA" and the trailing null are fixed here, and the long that is
                // returned is sent as the body.
                return Ok(this.funcoesGeraisOficinaModulo.BuscaProximoNumeroEmGerNumerador(Empresa, Revenda, "PROBLEMA", "OFI_PROBLEMA", null));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }
        #endregion
    }
}
