/*
 * Exposes HTTP endpoints for the services requested in a workshop service order. Each action hands
 * its bound request to a module method and returns the result as 200 OK. Most of the work goes to
 * AtendimentoOficinaModulo, either through the shared field or through a fresh instance per call.
 * Lookups go to OfiServicoSolicitadoModulo, OfiServicoModulo, OfiMecanicoModulo and
 * GerMotivoModulo. Every action ends in the same catch block, which turns any exception into a
 * status code and body through ExceptionManager and falls back to 500.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Geral.Modulo;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/ServicoSolicitado")]
    [ApiController]
    public partial class OfiServicoSolicitadoController : ControllerBase
    {
        /// <summary>
        /// Built together with the controller, and ASP.NET Core creates a new controller for each
        /// request by default, so this instance lasts one request. InserirServico, Excluir,
        /// ExcluirPorSolicitacao and the Alterar and Trocar actions use it. The actions from
        /// AlterarMecanicoServico onward create their own AtendimentoOficinaModulo instead.
        /// </summary>
        readonly AtendimentoOficinaModulo atendimentoOficinaModulo = new AtendimentoOficinaModulo();
        /// <summary>
        /// Shared module for the read-side actions ObterServicos and InicializaSelServico. Like the
        /// field above, it is created again with each controller instance.
        /// </summary>
        readonly OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();

        /// <summary>
        /// Inserts a list of service items. Because of [ApiController], the complex list parameter
        /// binds from the JSON body. The list goes unchanged to InserirListaServico, and whatever
        /// list that returns becomes the 200 body.
        /// </summary>
        [HttpPost("Inserir")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ManutencaoAtendimentoServicosItem>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ManutencaoAtendimentoServicosItem>> InserirServico(List<ManutencaoAtendimentoServicosItem> servico)
        {
            // The try block can only return Ok, so the 400, 412 and 500 responses declared above
            // reach the client solely through the catch path below. The same holds for every
            // action here.
            try
            {
                return Ok(atendimentoOficinaModulo.InserirListaServico(servico));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the caught exception to an object with a nullable
                // status code and a body value. The action does nothing else with the exception.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) keeps any status the mapping chose, for example 412
                // passes through as 412. When the mapping leaves the status null, the response is
                // 500 with msg.Value as the body.
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Deletes one requested service. registro binds from the body. codigoOrigem is a simple
        /// nullable type, so [ApiController] binds it from the query string, and it stays null when
        /// the caller omits it.
        /// </summary>
        [HttpPost("Excluir")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiServicoSolicitadoModel))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<OfiServicoSolicitadoModel> Excluir(OfiServicoSolicitadoExcModel registro, int? codigoOrigem)
        {
            try
            {
                // The second argument is always null from this endpoint, and codigoOrigem is
                // forwarded as received. The module's return value, if any, is not used.
                atendimentoOficinaModulo.ExcluirOfiServicoSolicitado(registro, null, codigoOrigem);
                // The success body is fixed text: the interpolation only inserts the literal
                // "Serviço", giving "Serviço excluído(s) com sucesso!". No record data is
                // returned. A 208 confirmation-dialog response can come only from an exception
                // raised by the module.
                return Ok($"{"Serviço"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Deletes through the request-level module method ExcluirServicoPorSolicitacao, using only
        /// the body model and no origin code.
        /// </summary>
        [HttpPost("ExcluirPorSolicitacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiServicoSolicitadoModel))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<OfiServicoSolicitadoModel> ExcluirPorSolicitacao(OfiServicoSolicitadoExcModel registro)
        {
            try
            {
                atendimentoOficinaModulo.ExcluirServicoPorSolicitacao(registro);
                // Fixed success text again, here "Serviços da solicitação excluído(s) com
                // sucesso!". Nothing from the deleted rows is echoed back.
                return Ok($"{"Serviços da solicitação"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Changes the time of a requested service. The module's result is returned directly as the
        /// 200 body.
        /// </summary>
        [HttpPost("AlterarTempo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiServicoSolicitadoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<OfiServicoSolicitadoModel> AlterarTempo(OfiServicoSolicitadoAlteraModel registro)
        {
            try
            {
                return Ok(atendimentoOficinaModulo.AlterarTempo(registro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Changes the value of a requested service. It shares OfiServicoSolicitadoAlteraModel with
        /// the time, description and swap actions, so which fields matter depends on the module
        /// method called.
        /// </summary>
        [HttpPost("AlterarValor")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiServicoSolicitadoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<OfiServicoSolicitadoModel> AlterarValor(OfiServicoSolicitadoAlteraModel registro)
        {
            try
            {
                // AlterarValor receives null as its second argument and a PecKitModulo created
                // just for this call. No kit module state carries over between requests.
                return Ok(atendimentoOficinaModulo.AlterarValor(registro, null, new PecKitModulo()));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Changes the description of a requested service, returning the module's result as the 200
        /// body.
        /// </summary>
        [HttpPost("AlterarDescricao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiServicoSolicitadoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<OfiServicoSolicitadoModel> AlterarDescricao(OfiServicoSolicitadoAlteraModel registro)
        {
            try
            {
                return Ok(atendimentoOficinaModulo.AlterarDescricao(registro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Swaps the service on a single request entry through TrocarServicoSolicitacao.
        /// </summary>
        [HttpPost("TrocarServicoSolicitacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiServicoSolicitadoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<OfiServicoSolicitadoModel> TrocarServicoSolicitacao(OfiServicoSolicitadoAlteraModel registro)
        {
            try
            {
                return Ok(atendimentoOficinaModulo.TrocarServicoSolicitacao(registro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Same input model as TrocarServicoSolicitacao, but calls the module method that acts on
        /// all services of the request.
        /// </summary>
        [HttpPost("TrocarTodosServicosSolicitacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiServicoSolicitadoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<OfiServicoSolicitadoModel> TrocarTodosServicosSolicitacao(OfiServicoSolicitadoAlteraModel registro)
        {
            try
            {
                return Ok(atendimentoOficinaModulo.TrocarTodosServicosSolicitacao(registro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Searches services for a workshop service order, using a filter model bound from the
        /// body.
        /// </summary>
        [HttpPost("ProcurarServicosAtendimentoOficina")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ResultadoServicosAtendimentoOficina>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ResultadoServicosAtendimentoOficina>> ProcurarServicosAtendimentoOficina(ProcurarServicosAtendimentoOficinaModel filtro)
        {
            try
            {
                // OfiServicoModulo is created per call rather than held in a field, so nothing
                // persists between searches.
                return Ok(new OfiServicoModulo().ProcurarServicosAtendimentoOficina(filtro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// The only GET action. All four keys come from route segments: Empresa, Revenda and
        /// NroSolicitacao as int, and Contato as long. A segment that cannot convert, such as "abc"
        /// for Empresa, fails model binding, and [ApiController] then answers 400 before the action
        /// body runs.
        /// </summary>
        [HttpGet("ObterServicos/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<OfiServicoSolicitacoAtendimentoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<OfiServicoSolicitacoAtendimentoModel>> ObterServicos(int Empresa, int Revenda, long Contato, int NroSolicitacao)
        {
            try
            {
                // The four keys go in route order to ObterOfiServicoSolicitadoPorSolicitacao, and
                // its list is returned as is.
                return Ok(ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorSolicitacao(Empresa, Revenda, Contato, NroSolicitacao));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Returns the initial data for the service selection, built by the shared
        /// OfiServicoSolicitadoModulo from the request body.
        /// </summary>
        [HttpPost("InicializaSelServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InicializaSelServicoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<InicializaSelServicoModel> InicializaSelServico(InicializaSelServicoRequest request)
        {
            try
            {
                return Ok(ofiServicoSolicitadoModulo.InicializaSelServico(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Mechanic lookup for a service. Only 200 and 500 are declared here, but the catch block
        /// still passes through whatever status the exception mapping yields.
        /// </summary>
        [HttpPost("ConsultaMecanicoServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> ConsultaMecanicoServico(OfiMecanicoSelRegistro request)
        {
            try
            {
                // The fixed argument 4 is passed unchanged to SelRegistroOfiMecanico alongside the
                // request. Any other value would select something else inside that module.
                return Ok(new OfiMecanicoModulo().SelRegistroOfiMecanico(request, 4));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Changes the mechanic assigned to a service. The module's string result becomes the 200
        /// body.
        /// </summary>
        [HttpPost("AlterarMecanicoServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlterarMecanicoServico(AlterarMecanicoServicoRequest request)
        {
            try
            {
                // Uses a new AtendimentoOficinaModulo instead of the field. The remaining actions
                // in this controller follow the same choice.
                return Ok(new AtendimentoOficinaModulo().AlterarMecanicoServico(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Deletes a service through ExcluirServicoSeguro. As with the other deletions, a 208
        /// confirmation response can arise only from an exception mapped in the catch block.
        /// </summary>
        [HttpPost("ExcluirServicoSeguro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluirServicoSeguro(ExcluirServicoSeguroRequest request)
        {
            try
            {
                return Ok(new AtendimentoOficinaModulo().ExcluirServicoSeguro(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Updates the number named in the route through AlterarNroSGServ, returning the module's
        /// string.
        /// </summary>
        [HttpPost("AlterarNroSGServ")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlterarNroSGServ(AlterarNroSGServRequest request)
        {
            try
            {
                return Ok(new AtendimentoOficinaModulo().AlterarNroSGServ(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// One endpoint for both blocking and unblocking. Which action happens is decided inside
        /// the module from the request, not by separate routes.
        /// </summary>
        [HttpPost("BloquearDesbloquearServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> BloquearDesbloquearServico(BloquearDesbloquearServicoRequest request)
        {
            try
            {
                return Ok(new AtendimentoOficinaModulo().BloquearDesbloquearServico(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Opens a service through AbrirServico. Its string result is the 200 body, and 208 and 412
        /// responses come only through the catch path.
        /// </summary>
        [HttpPost("AbrirServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AbrirServico(AbrirServicoRequest request)
        {
            try
            {
                return Ok(new AtendimentoOficinaModulo().AbrirServico(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Unlike the other deletions, which return text, this one returns the structured
        /// ExcluirServicoResult built by the module.
        /// </summary>
        [HttpPost("ExcluirServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ExcluirServicoResult))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ExcluirServicoResult> ExcluirServico(ExcluirServicoRequest request)
        {
            try
            {
                return Ok(new AtendimentoOficinaModulo().ExcluirServico(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Lookup of cancellation reasons for services.
        /// </summary>
        [HttpPost("SelRegistroMotivoCancelamentoServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroMotivoCancelamentoServico(GerMotivoSelRegistro request)
        {
            try
            {
                // SelRegistroMotivo is called statically, so no module instance is created. The
                // fixed arguments false and 1 are passed unchanged with the request.
                return Ok(GerMotivoModulo.SelRegistroMotivo(request, false, 1));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Issues the remittance note for a third-party service. The action returns no value.
        /// </summary>
        [HttpPost("NotaRemessaServicoTerceiro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(void))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult NotaRemessaServicoTerceiro(NotaRemessaServicoTerceiroRequest request)
        {
            try
            {
                // The module call's effect is the whole result; any return value is discarded.
                new AtendimentoOficinaModulo().NotaRemessaServicoTerceiro(request);
                // The success response is an empty 200 with no body. Clients can only tell success
                // from failure by the status code.
                return Ok();
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Uses a separate [Route] attribute instead of the template on HttpPost. Combined with the
        /// controller route it gives the same path form as the other actions,
        /// Oficina/ServicoSolicitado/TelaServicoShow.
        /// </summary>
        [HttpPost]
        [Route("TelaServicoShow")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(TelaServicoShowResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<TelaServicoShowResult> TelaServicoShow(TelaServicoShowRequest request)
        {
            try
            {
                // Returns the TelaServicoShowResult built by the module for this request. That
                // result is the data the service screen needs when shown.
                return Ok(new AtendimentoOficinaModulo().TelaServicoShow(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Applies a service change through RealizaAlterarServico. Routing follows the same
        /// split-attribute form as TelaServicoShow, and the module's string result is the 200 body.
        /// </summary>
        [HttpPost]
        [Route("RealizaAlterarServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> RealizaAlterarServico(RealizaAlterarServicoRequest request)
        {
            try
            {
                return Ok(new AtendimentoOficinaModulo().RealizaAlterarServico(request));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }
    }
}
