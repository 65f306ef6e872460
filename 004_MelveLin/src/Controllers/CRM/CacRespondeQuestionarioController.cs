/*
 * Exposes POST endpoints under CRM/RespondeQuestionario that return selection records
 * (SelRegistro), load client or owner data, read service order data, validate a parts contact and
 * reschedule a contact. Each action passes its request body straight to a business module: the
 * shared QuestionarioModulo field, a module built for that call, or a static method on a module
 * type. On success the action wraps the result in a 200 response. Every action catches any
 * exception and turns it into a status and body through ExceptionManager.RetornaMensagemDeErro, so
 * any non-200 status reaches the caller only along that path. Apart from the module field the
 * actions share no state, and the controller imposes no call order.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    [ApiController]
    [Route(template: "CRM/RespondeQuestionario")]
    public partial class CacRespondeQuestionarioController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance, and ASP.NET Core creates a controller per request
        /// by default, so requests do not share this module. It serves the contact, reason, service
        /// order, plate, vehicle, parts contact and rescheduling actions; the other actions build
        /// their own modules or call static methods.
        /// </summary>
        private readonly ResponderQuestionarioModulo QuestionarioModulo = new ResponderQuestionarioModulo();

        /// <summary>
        /// Hands the contact filter to the module unchanged and serialises the returned SelRegistro
        /// as the 200 body.
        /// </summary>
        [HttpPost]
        [Route("SelecionaContato")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaContato(FatClienteContatoSelRegistro pFiltro)
        {
            try
            {
                return this.Ok(value: QuestionarioModulo.SelecionaContato(pFiltro));
            }
            catch (Exception exception)
            {
                // RetornaMensagemDeErro picks both the status and the body from the exception. If
                // it maps an exception to 412, the caller gets 412 with Value as the body.
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // StatusCode is nullable, so a result with no status falls back to 500.
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Follows the same path as SelecionaContato, with a GerMotivoSelRegistro filter sent to
        /// the module's SelecionaMotivo.
        /// </summary>
        [HttpPost]
        [Route("SelecionaMotivo")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaMotivo(GerMotivoSelRegistro pFiltro)
        {
            try
            {
                return this.Ok(value: QuestionarioModulo.SelecionaMotivo(pFiltro));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Unlike most lookups here, the body binds to the CacQuestionarioModulo type itself and no
        /// module instance is used.
        /// </summary>
        [HttpPost]
        [Route("SelecionaQuestionario")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaQuestionario(CacQuestionarioModulo pFiltro)
        {
            try
            {
                // The two false flags and the semicolon-separated "Código;Descrição" string are
                // fixed in this call, so a client cannot change them through the request body.
                return this.Ok(value: CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro, false, "Código;Descrição", false));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The URL comes from the Route attribute, SelecionaNroOS, not from the method name.
        /// Renaming the method leaves the endpoint unchanged, while renaming the route breaks
        /// existing callers.
        /// </summary>
        [HttpPost]
        [Route("SelecionaNroOS")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaOSQuestionario(OfiOrdemServicoSelRegistro pFiltro)
        {
            try
            {
                return this.Ok(value: QuestionarioModulo.SelecionaNroOS(pFiltro));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Routed as SelecionaPlaca. The owner record filter goes to the module's
        /// SelecionaPlacaQuestionario unchanged.
        /// </summary>
        [HttpPost]
        [Route("SelecionaPlaca")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaPlacaQuestionario(OfiFichaProprietarioSelRegistro pFiltro)
        {
            try
            {
                return this.Ok(value: QuestionarioModulo.SelecionaPlacaQuestionario(pFiltro));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Routed as SelecionaVeiculo. The vehicle filter goes to the module's
        /// SelecionaVeiculoQuestionario unchanged.
        /// </summary>
        [HttpPost]
        [Route("SelecionaVeiculo")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaVeiculoQuestionario(VeiVeiculoSelRegistro pFiltro)
        {
            try
            {
                return this.Ok(value: QuestionarioModulo.SelecionaVeiculoQuestionario(pFiltro));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Parts contacts are filtered through FatMovimentoCapaSelRegistro rather than the client
        /// contact filter used by SelecionaContato. Both go through the same module instance.
        /// </summary>
        [HttpPost]
        [Route("SelecionaContatoPeca")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaContatoPeca(FatMovimentoCapaSelRegistro pFiltro)
        {
            try
            {
                return this.Ok(value: QuestionarioModulo.SelecionaContatoPeca(pFiltro));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// As with the questionnaire lookup, the body binds to the module type FatVendedorModulo
        /// and its static SelRegistroVendedor is called directly.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(FatVendedorModulo pFiltro)
        {
            try
            {
                // The seller lookup is fixed to layout 6 (active sellers of the branch) with single
                // choice; callers cannot change either through the filter.
                return this.Ok(value: FatVendedorModulo.SelRegistroVendedor(pFiltro, 6, false));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Shares its request type and the module method with RetornaDadosProprietario. The only
        /// difference between the two endpoints is the boolean passed on.
        /// </summary>
        [HttpPost]
        [Route("RetornaDadosCliente")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(ClienteResponderQuestModel))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteResponderQuestModel> RetornaDadosCliente(LeDadosClienteQuestionarioRequest request)
        {
            try
            {
                // A new FatClienteModulo is built for each call, and false is passed where the
                // owner endpoint passes true.
                return this.Ok(new FatClienteModulo().LeDadosClienteQuestionario(request, false));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("RetornaDadosProprietario")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(ClienteResponderQuestModel))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteResponderQuestModel> RetornaDadosProprietario(LeDadosClienteQuestionarioRequest request)
        {
            try
            {
                // Same call as RetornaDadosCliente, but with true as the flag.
                return this.Ok(new FatClienteModulo().LeDadosClienteQuestionario(request, true));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The declared 208 response, carrying a BeltaroDialogConfirmationModel, and the 412
        /// response cannot come from Ok, which always answers 200. They reach the caller only when
        /// RetornaMensagemDeErro maps the thrown exception to those statuses.
        /// </summary>
        [HttpPost]
        [Route("NroOSExitQuestionario")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(DadosOrdemServicoModel))]
        [ProducesResponseType(statusCode: StatusCodes.Status208AlreadyReported, type: typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<DadosOrdemServicoModel> NroOSExitQuestionario(NroOSExitQuestionarioRequest request)
        {
            try
            {
                // The module's result is returned as is in the 200 body.
                return this.Ok(new OfiOrdemServicoModulo().NroOSExitQuestionario(request));
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("ValidaContatoPeca")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(bool))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidaContatoPeca(ValidaContatoPecaRequest request)
        {
            try
            {
                // Any result of the validation is discarded. A failed check can reach the caller
                // only by throwing, so this action answers either true or an error status and
                // never false.
                new OfiAtendimentoModulo().ValidaContatoPeca(request);
                // Reached only when ValidaContatoPeca returns without throwing.
                return this.Ok(true);
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("ReagendamentoDeContato")]
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status412PreconditionFailed, type: typeof(string))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        public ActionResult<String> ReagendamentoDeContato(CacProvidenciaCompletaModel request)
        {
            try
            {
                // The whole rescheduling request is handed to the shared module. Nothing from its
                // outcome is returned apart from the absence of an exception.
                QuestionarioModulo.ReagendamentoDeContato(request);

                // The fixed success text is sent only after the module call completes. A failure
                // skips it and goes to the catch, where the client receives the mapped error
                // instead.
                return Ok("Reagendamento de contato realizado com sucesso!");
            }
            catch (Exception exception)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return this.StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }
    }
}
