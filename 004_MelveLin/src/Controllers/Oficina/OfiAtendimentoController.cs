/*
 * Exposes the workshop service-desk operations as HTTP endpoints under Oficina/Atendimento. Each
 * action takes its route, query or body input, makes one module call and wraps the return value in
 * a 200 response. The controller keeps no request state of its own: the constructor builds one
 * instance of each long-lived module, and several actions build extra module instances on the spot
 * and pass them into the call as collaborators. Every action has the same shape: a try around the
 * module call, and a catch that asks ExceptionManager.RetornaMensagemDeErro for a status code and
 * payload, using 500 when no code comes back. Success always returns 200, so any other status
 * listed on an action (208, 209 or 412) can only reach the client through that catch path.
 */
using MelveLin.Application.Fabrica.RENNOTIA.Modulos;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Oficina.Relatorio;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Obvavex.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Mime;
using CNPUtils = MelveLin.Utils.CNPComponentes.CNPUtils;
using Microsoft.AspNetCore.Http.Extensions;
using MelveLin.DTO.Responses.Faturamento;
using MelveLin.Mobile.Modulo;
using Microsoft.Net.Http.Headers;
using Microsoft.AspNetCore.Rewrite;

namespace MelveLin.Controllers.Oficina
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// With [ApiController], complex parameters bind from the JSON body, and simple parameters that
    /// are not in the route template bind from the query string. An invalid model state gets an
    /// automatic 400 before the action body runs, so that response never passes through the catch
    /// blocks below.
    /// </summary>
    [Route("Oficina/Atendimento")]
    [ApiController]
    public class OfiAtendimentoController : ControllerBase
    {
        /// <summary>
        /// modulo and ofiAtendimentoModulo are two separate OfiAtendimentoModulo instances, both
        /// built in the constructor. Actions split their calls between the two fields, so any state
        /// the module keeps between calls is not shared from one field to the other.
        /// </summary>
        private OfiAtendimentoModulo modulo { get; set; }

        /// <summary>
        /// Main collaborator for scheduling, rescheduling, delivery and mechanic-agenda actions.
        /// Some actions also pass a freshly built AtendimentoOficinaModulo as an argument, and that
        /// object is a different instance from this field.
        /// </summary>
        private AtendimentoOficinaModulo atendimentoOficinaModulo { get; set; }

        private OfiAtendimentoModulo ofiAtendimentoModulo { get; set; }

        /// <summary>
        /// Produces the byte buffer that RelAutorizacao streams back as an inline PDF.
        /// </summary>
        private RelatorioAtendimentoAutorizacao relatorioAtendimentoAutorizacao { get; set; }
        /// <summary>
        /// The full namespace pins this field to the GerLogCadastrosModulo declared in
        /// MelveLin.Geral.Modulo, whatever other imported namespace might declare a type with the
        /// same name.
        /// </summary>
        private MelveLin.Geral.Modulo.GerLogCadastrosModulo gerLogCadastrosModulo { get; set; }

        /// <summary>
        /// Serves the list returned by ObterListaMotivos. ObterSelRegistroMotivoExclusao does not
        /// use this field; it builds its own GerMotivoModulo.
        /// </summary>
        private GerMotivoModulo gerMotivoModulo { get; set; }

        /// <summary>
        /// Only BloquearTempoMecanico uses this field. SelRegistroHorariosMecanicos builds an
        /// OfiMecanicoModulo instead, which is a different type.
        /// </summary>
        private MecanicoModulo mecanicoModulo { get; set; }

        /// <summary>
        /// Backs the four revision endpoints: list by chassi, insert, update and delete.
        /// </summary>
        private OfiVWOSModulo ofiVWOSModulo { get; set; }

        /// <summary>
        /// EnviaXEntry and ReenviaXEntry call this field, while the grid refresh and portal
        /// endpoints go through moduloXentry. The two fields have different types, so a change to
        /// the send calls and a change to the grid or portal calls land in different modules.
        /// </summary>
        private IntegracaoXentryModulo rennotiaModuloXEntry { get; set; }
        /// <summary>
        /// Receives empresa, revenda, a fixed 0 and the contact number for both AtualizaGradeXentry
        /// and PortalXEntry.
        /// </summary>
        private RennotiaProcessoXentryModulo moduloXentry { get; set; }
        private GravaContatoPosVenda gravaContatoPosVenda { get; set; }

        private GerRevendaModulo gerRevendaModuloDbContext { get; set; }

        /// <summary>
        /// Builds every module directly with new rather than taking it from the
        /// dependency-injection container. ASP.NET Core creates a controller per request by
        /// default, so each request gets a fresh set of modules. If any module constructor throws,
        /// the exception happens outside every action's try, so RetornaMensagemDeErro never maps it
        /// and no endpoint in this controller runs.
        /// </summary>
        public OfiAtendimentoController()
        {
            modulo = new OfiAtendimentoModulo();
            atendimentoOficinaModulo = new AtendimentoOficinaModulo();
            ofiAtendimentoModulo = new OfiAtendimentoModulo();
            relatorioAtendimentoAutorizacao = new RelatorioAtendimentoAutorizacao();
            gerLogCadastrosModulo = new MelveLin.Geral.Modulo.GerLogCadastrosModulo();
            gerMotivoModulo = new GerMotivoModulo();
            mecanicoModulo = new MecanicoModulo();
            ofiVWOSModulo = new OfiVWOSModulo();
            rennotiaModuloXEntry = new IntegracaoXentryModulo();
            moduloXentry = new RennotiaProcessoXentryModulo();
            gravaContatoPosVenda = new GravaContatoPosVenda();
            gerRevendaModuloDbContext = new GerRevendaModulo();

        }

        /// <summary>
        /// Trazer a parametrização do Agendamento.
        /// </summary>
        /// <param name="empresa">Código da empresa atual.</param>
        /// <param name="revenda">Codigo da revenda atual.</param>
        [HttpGet("ParametrosAgendamentoOficina/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(ParametrosAgendamentoOficinaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosAgendamentoOficinaResult> ParametrosAgendamentoOficina(int empresa, int revenda, int? usuario = null)
        {
            // usuario is nullable and not part of the route, so it binds from the query string.
            // When the caller omits it, the module receives null.
            try
            {
                var resultado = atendimentoOficinaModulo.ParametrosAgendamentoOficina(empresa, revenda, usuario);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro chooses the status code and the body. A null StatusCode
                // becomes 500, and resp.Value is returned as the body either way. Every catch in
                // this controller repeats this mapping.
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }
        /// <summary>
        /// This template has no literal segment, so it matches any three-segment GET under the
        /// controller prefix. Routing ranks literal segments above parameters, so a URL such as
        /// ObterConsultores/1/2 still reaches ObterConsultores rather than this action. The
        /// parameters carry no route constraints: a non-numeric Empresa matches the template, then
        /// fails binding and gets the automatic 400.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(OfiAtendimentoComSolicitacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<OfiAtendimentoComSolicitacaoModel> ObterAtendimentoComSolicitacao(int Empresa, int Revenda, long Contato)
        {
            try
            {
                // The fourth argument is null. ObterAtendimentooOfi uses the same argument shape
                // with a different module method but does no logging.
                var resultado = modulo.ObterAtendimentoComSolicitacao(Empresa, Revenda, Contato, null);
                // Logs the full display URL, the key values as readable text and the serialized
                // result. Serialization runs even when the module returns null; JsonConvert then
                // writes the text null into the log.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                // The error log has the same shape as the success log, with ex.Message in place of
                // the serialized result. It is written before the error response is returned.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", ex.Message, "", "log");
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        /// <summary>
        /// HttpPost without a template plus the Route attribute gives POST
        /// Oficina/Atendimento/ObterListaAtendimento. The request is bound from the JSON body.
        /// </summary>
        [HttpPost]
        [Route("ObterListaAtendimento")]
        [ProducesResponseType(200, Type = typeof(AtendimentoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AtendimentoResult> ObterListaAtendimento(AtendimentoRequest request)
        {
            try
            {
                var result = modulo.ObterListaAtendimento(request);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(OfiAtendimento))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("AbrirAtendimento")]
        public ActionResult<OfiAtendimento> AbrirAtendimento(DTO.Requests.Oficina.AbrirAtendimentoCompletoRequest request)
        {
            try
            {
                // Besides the whole request, the call passes request.ClienteEmissaoNf as its own
                // argument, plus four fixed values: 'N', false, "E" and true. Callers of this
                // endpoint cannot change those values because the endpoint does not expose them.
                var result = atendimentoOficinaModulo.AbrirAtendimento(request, request.ClienteEmissaoNf, 'N', false, "E", true);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(OfiAtendimentoPadraoModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("IniciarAtendimentoOfi")]
        public ActionResult<OfiAtendimentoPadraoModel> IniciaAtendimentoOfi(IniciarAtendimentoOfiModel request)
        {
            try
            {
                // The URL segment is IniciarAtendimentoOfi while the method is named
                // IniciaAtendimentoOfi; clients depend on the route text only. The 208
                // confirmation model listed above can only come from the catch, because this
                // line's success path always answers 200.
                var result = modulo.IniciarAtendimentoOfi(request);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [ProducesResponseType(200, Type = typeof(OfiAtendimentoPadraoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("ObterAtendimento/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<OfiAtendimentoPadraoModel> ObterAtendimentooOfi(int Empresa, int Revenda, long Contato)
        {
            try
            {
                // Served under ObterAtendimento/{Empresa}/{Revenda}/{Contato}. The literal first
                // segment keeps it apart from the three-segment template above, because four
                // segments cannot match that one.
                var result = modulo.ObterAtendimentoOfi(Empresa, Revenda, Contato, null);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<string>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ReagendamentoHorarioDisponivel")]
        public ActionResult<List<string>> ReagendamentoConsultorVerHorarioDisponivel(ObterHorarioDisponivelModel model)
        {
            try
            {
                // Returns the module's list of strings unchanged. Their format and order are
                // decided entirely by atendimentoOficinaModulo.
                var result = atendimentoOficinaModulo.ReagendamentoConsultorVerHorarioDisponivel(model);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<string>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ReagendamentoHorariosDisponiveisTermino")]
        public ActionResult<List<string>> ReagendamentoHorariosDisponiveisTermino(ObterHorariosDisponiveisTerminoModel model)
        {
            try
            {
                // Same shape as ReagendamentoHorarioDisponivel but with its own model type and
                // module method. Both answer with a List<string> built by the module.
                var result = atendimentoOficinaModulo.ReagendamentoHorariosDisponiveisTermino(model);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("Reagendamento")]
        public ActionResult<string> ReagendamentoAgendaConsultor(OfiAtendimentoReagendamentoModel model)
        {
            try
            {
                // Route and verb come from the separate HttpPost and Route attributes, giving POST
                // Oficina/Atendimento/Reagendamento. The module's string result is the response
                // body.
                var result = atendimentoOficinaModulo.ReagendamentoAgendaConsultor(model);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ExcluirAgendamentoConsultor")]
        public ActionResult<string> ExcluirAgendamentoConsultor(ExcluirAgendamentoConsultorModel model)
        {
            try
            {
                // Returns whatever message string the module produces for the deletion. Validation
                // failures arrive only through the catch.
                var result = atendimentoOficinaModulo.ExcluirAgendamentoConsultor(model);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ClienteNaoCompareceu")]
        public ActionResult<string> ClienteNaoCompareceu(NaoCompareceuRequest request, bool perguntaSimNao = false)
        {
            try
            {
                // perguntaSimNao defaults to false and binds from the query string, because it is
                // a simple type outside the route. Sending ?perguntaSimNao=true passes true to the
                // module. The 208 confirmation model can only arrive through the catch path.
                var resultado = atendimentoOficinaModulo.ClienteNaoCompareceu(request, perguntaSimNao);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ConfirmarAgendamento")]
        public ActionResult<string> ConfirmarAgendamento(ConfirmarAgendamentoModel model)
        {
            try
            {
                // Confirmation goes through the modulo field (OfiAtendimentoModulo), not
                // atendimentoOficinaModulo, unlike the rescheduling actions above.
                var result = modulo.ConfirmarAgendamento(model);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ConfirmarHorario")]
        public ActionResult<string> ConfirmarHorario(ConfirmarHorarioModel model)
        {
            try
            {
                // Also uses the modulo field. Its result string is returned as the 200 body.
                var result = modulo.ConfirmarHorario(model);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterSelRegistroGerMotivo")]
        public ActionResult<SelRegistro> ObterSelRegistroMotivoExclusao(SelRegistroGerMotivoRequest filtro)
        {
            try
            {
                // A null or empty TipoMotivo becomes "X" before the query runs. For example, a
                // filter sent with TipoMotivo "" reaches the module as "X", while any non-empty
                // value the client sent is kept.
                filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "X" : filtro.TipoMotivo;
                // Overwrites whatever the client sent, so this endpoint always asks the module for
                // active motives only, whatever flag the client set.
                filtro.BuscaApenasMotivosAtivos = true;
                // This local variable named modulo hides the modulo field for the rest of the
                // method. modulo on the next line is therefore a fresh GerMotivoModulo, not the
                // OfiAtendimentoModulo field and not gerMotivoModulo.
                var modulo = new GerMotivoModulo();
                var dataTable = modulo.SelRegistroGerMotivo(filtro);
                return Ok(dataTable);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(DTO.Models.Faturamento.FatVendedor))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("ObterConsultores/{Empresa}/{Revenda}")]
        public ActionResult<SelRegistro> ObterConsultores(int Empresa, int Revenda)
        {
            try
            {
                // Builds a FatVendedorModulo from the Faturamento namespace for each call; no
                // controller field holds one. The result is returned as the body.
                var dataTable = new MelveLin.Faturamento.Modulo.FatVendedorModulo().ObterConsultores(Empresa, Revenda);
                return Ok(dataTable);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ObterUltimasAlteracoesDepartamentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterUltimasAlteracoesDepartamento")]
        public ActionResult<ObterUltimasAlteracoesDepartamentoModel> ObterUltimasAlteracoesDepartamento(ObterUltimasAlteracoesDepartamentoRequest request)
        {
            try
            {
                // Goes through the fully qualified gerLogCadastrosModulo field set up in the
                // constructor.
                var resultado = gerLogCadastrosModulo.ObterUltimasAlteracoesDepartamento(request);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("RelAutorizacao")]
        public ActionResult RelAutorizacao(RelAtendimentoAutorizacaoRequest model)
        {
            try
            {
                // The report is built before any header is written. If GerarRelatorio throws, the
                // response has no Content-Disposition yet, and the catch can send a plain error
                // body.
                var buffer = relatorioAtendimentoAutorizacao.GerarRelatorio(model);

                // With Inline set, ToString yields an inline disposition that carries the file
                // name. Browsers show the PDF in place and still suggest
                // RelatorioAtendimentoAutorizacao.pdf when the user saves it.
                var cd = new ContentDisposition
                {
                    FileName = "RelatorioAtendimentoAutorizacao.pdf",
                    Inline = true
                };

                // Headers.Add on the response dictionary throws if the header is already present.
                // Such an exception would be caught below and turned into an error response
                // instead of the PDF.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff asks browsers to use the declared application/pdf type rather than guess
                // a type from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // File is called without a download name, so the Content-Disposition added
                // manually above is the one sent.
                return File(buffer, "application/pdf");
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ExcluirAgendamentoMecanico")]
        public ActionResult ExcluirAgendamentoMecanico(ExcluirAgendamentoMecanicoRequest request)
        {
            try
            {
                // The module call returns no value here, so success is an empty 200 with no body.
                atendimentoOficinaModulo.ExcluirAgendamentoMecanico(request);

                return Ok();
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("DividirAgendamentoMecanico")]
        public ActionResult<string> DividirAgendamentoMecanico(DividirAgendamentoMecanicoRequest request)
        {
            try
            {
                // The module's message string becomes the body. A 412 reaches the client only when
                // the catch maps the exception to it.
                var mensagem = atendimentoOficinaModulo.DividirAgendamentoMecanico(request);

                return Ok(mensagem);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ReagendamentoOficinaMecanico/{opcao}")]
        public ActionResult<string> ReagendamentoOficinaMecanico(ReagendamentoAgendaMecanico request, int opcao)
        {
            try
            {
                // opcao comes from the URL segment and is passed on unchanged. A newly built
                // AtendimentoOficinaModulo is handed in as a collaborator, separate from the
                // atendimentoOficinaModulo instance the call is made on.
                var mensagem = atendimentoOficinaModulo.ReagendamentoOficinaMecanico(request, opcao, new Application.Oficina.Modulo.AtendimentoOficinaModulo());

                return Ok(mensagem);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("SelRegistroMecanicosDisponiveis")]
        public ActionResult<SelRegistro> SelRegistroMecanicosDisponiveis(SelRegistroBuscaMecanicosModel pFiltro)
        {
            try
            {
                // Takes the same SelRegistroBuscaMecanicosModel filter as
                // SelRegistroEspecialidadesMecanicos, so a change to that model affects both
                // endpoints.
                var result = atendimentoOficinaModulo.SelRegistroMecanicosDisponiveis(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("SelRegistroEspecialidadesMecanicos")]
        public ActionResult<SelRegistro> SelRegistroEspecialidadesMecanicos(SelRegistroBuscaMecanicosModel pFiltro)
        {
            try
            {
                // Shares the filter type with SelRegistroMecanicosDisponiveis; only the module
                // method differs.
                var result = atendimentoOficinaModulo.SelRegistroEspecialidadesMecanicos(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("SelRegistroSolicitacoesAtendimento")]
        public ActionResult<SelRegistro> SelRegistroSolicitacoesAtendimento(MelveLin.DTO.Models.SelRegistroSelecionadosRequest pFiltro)
        {
            try
            {
                // Goes through ofiAtendimentoModulo, the second OfiAtendimentoModulo instance,
                // rather than the modulo field.
                var result = ofiAtendimentoModulo.SelRegistroSolicitacoesAtendimento(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpGet("IniciarAgendaEntrega/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(RetornaIniciarAgendaEntrega))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaIniciarAgendaEntrega> IniciarAgendaEntrega(int empresa, int revenda, long contato)
        {
            try
            {
                // All three keys come from the route. contato is a long here, so the path accepts
                // values beyond the int range.
                var result = atendimentoOficinaModulo.IniciarAgendaEntrega(empresa, revenda, contato);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [HttpPost("RegistrarEntregaDoVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistrarEntregaDoVeiculo(RequestEntregaDoVeiculo request)
        {
            try
            {
                // The body model is passed whole. The module's message string is returned as-is.
                var result = atendimentoOficinaModulo.RegistrarEntregaDoVeiculo(request);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [HttpPost("ValidaCopiarAgendamentoConsultor/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ValidaDadosCopiaAgendamentoConsultor(int empresa, int revenda, int contato)
        {
            try
            {
                // Declared as POST even though every input is in the route; the method takes no
                // body parameter.
                var result = atendimentoOficinaModulo.ValidaDadosCopiaAgendamentoConsultor(empresa, revenda, contato);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [HttpGet("ObterListaMotivosBloqueioTempo/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerMotivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMotivoModel>> ObterListaMotivos(int Empresa, int Revenda)
        {
            try
            {
                // Passes the literal "B" and two false flags to SelecionarMotivo. Any change to
                // these literals changes which motives this endpoint lists.
                var result = gerMotivoModulo.SelecionarMotivo(Empresa, Revenda, "B", false, false);
                // Sorts the returned list in place, ascending by Motivo through its CompareTo.
                // List.Sort is not stable, so entries with equal Motivo may come back in a
                // different order. A null list makes this line throw into the catch.
                result.Sort((itemA, itemB) => itemA.Motivo.CompareTo(itemB.Motivo));
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("BloquearTempoMecanico")]
        public ActionResult<string> BloquearTempoMecanico(BloquearTempoMecanicoRequest request)
        {
            try
            {
                // BloquearTempo's return value is the body. The 412 listed above arrives only
                // through the catch mapping.
                return Ok(mecanicoModulo.BloquearTempo(request));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [HttpPost("SelRegistroHorariosMecanicos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroHorariosMecanicos(SelRegistroHorariosMecanicosRequest pFiltro)
        {
            try
            {
                // Builds a new OfiMecanicoModulo for each request instead of using the
                // mecanicoModulo field, which is of a different type.
                var result = new OfiMecanicoModulo().SelRegistroHorariosMecanicos(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(CarregarAgendasApolloMecanicoResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("CarregarAgendasApolloMecanico")]
        public ActionResult<CarregarAgendasApolloMecanicoResponse> CarregarAgendasApolloMecanico(CarregarAgendasApolloMecanicoRequest request)
        {
            try
            {
                // Supplies a new HyuParametroModulo from the Fabrica.Zalvirio module namespace as
                // a collaborator for loading the agendas.
                return Ok(atendimentoOficinaModulo.CarregarAgendasApolloMecanico(request, new MelveLin.Fabrica.Zalvirio.Modulo.HyuParametroModulo()));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpGet("ObterListaRevisaoVW/{chassi}")]
        [ProducesResponseType(200, Type = typeof(IList<OfiVWOSModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaRevisaoVW(string chassi)
        {
            try
            {
                // chassi is a raw route string with no constraint. An empty segment does not match
                // this template at all, so the module always receives a non-empty value.
                return Ok(ofiVWOSModulo.ObterListaRevisaoVW(chassi));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [HttpPost]
        [Route("InserirRevisaoVW")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirRevisaoVW(OfiVWOSModel request)
        {
            try
            {
                // The module call returns nothing the controller uses. The success text is fixed:
                // string.Format here produces "Registro de Revisão inserido(a) com sucesso!".
                ofiVWOSModulo.IncluirRevisaoVW(request);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Registro de Revisão"));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [HttpPut]
        [Route("AlteraRevisaoVW")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarRevisaoVW(OfiVWOSModel request)
        {
            try
            {
                // Served as PUT Oficina/Atendimento/AlteraRevisaoVW. On success string.Format
                // yields "Registro de Revisão alterado com sucesso!".
                ofiVWOSModulo.AlterarRevisaoVW(request);
                return Ok(string.Format("{0} alterado com sucesso!", "Registro de Revisão"));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [HttpPost]
        [Route("ExcluirRevisaoVW")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirRevisaoVW(OfiVWOSPadraoModel request)
        {
            try
            {
                // Deletion uses POST with the smaller OfiVWOSPadraoModel rather than the full
                // OfiVWOSModel taken by insert and update. The fixed reply is "Registro de Revisão
                // excluído(s) com sucesso!".
                ofiVWOSModulo.ExcluirRevisaoVW(request);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Registro de Revisão"));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpPost]
        [Route("SepararAtendimento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SepararAtendimento(SeparaAtendimentoModel request)
        {
            try
            {
                // SepararAtendimento's return value is the body. The 412 listed above comes only
                // through the catch.
                return Ok(atendimentoOficinaModulo.SepararAtendimento(request));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpPost]
        [Route("ConfigurarTelaAtendimento")]
        [ProducesResponseType(200, Type = typeof(ConfiguracaoTelaAtendimentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConfiguracaoTelaAtendimentoModel> ConfigurarTelaAtendimento(ConfigurarTelaAtendimentoModel request)
        {
            try
            {
                // Returns the ConfiguracaoTelaAtendimentoModel built by the module for the posted
                // settings.
                return Ok(atendimentoOficinaModulo.ConfigurarTelaAtendimento(request));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(AgendaConsultorOapResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [HttpPost("ObterDadosAgendaConsultorOap")]
        public ActionResult<AgendaConsultorOapResponse> ObterDadosAgendaConsultorOAP(AgendaConsultorOapRequest request)
        {
            try
            {
                // The route text is ObterDadosAgendaConsultorOap while the method ends in OAP;
                // clients use the route spelling.
                return Ok(atendimentoOficinaModulo.ObterDadosAgendaConsultorOap(request));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpPost("AtualizaGradeXentry/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(RetornoXEntry))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoXEntry> AtualizaGradeXentry(int empresa, int revenda, long contato)
        {
            try
            {
                // POST with all inputs in the route. A fixed 0 is passed between revenda and
                // contato, matching the call in PortalXEntry.
                return Ok(moduloXentry.AtualizaGradeXentry(empresa, revenda, 0, contato));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpGet("PortalXEntry/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PortalXEntry(int empresa, int revenda, long contato)
        {
            try
            {
                // GET with the same argument shape as AtualizaGradeXentry, including the fixed 0.
                // The module returns a plain string body.
                return Ok(moduloXentry.PortalXEntry(empresa, revenda, 0, contato));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpPost("EnviaXEntry")]
        [ProducesResponseType(200, Type = typeof(RetornoXEntry))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoXEntry> EnviaXEntry(ReenviaXEntryRequest request)
        {
            try
            {
                // Takes the same ReenviaXEntryRequest type as ReenviaXEntry. Only the
                // IntegracaoXentryModulo method called separates the two endpoints.
                return Ok(rennotiaModuloXEntry.EnviaXEntry(request));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpPost("ReenviaXEntry")]
        [ProducesResponseType(200, Type = typeof(RetornoXEntry))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoXEntry> ReenviaXEntry(ReenviaXEntryRequest request)
        {
            try
            {
                // Same request type and module as EnviaXEntry. The RetornoXEntry from
                // ReenviaXEntry is returned unchanged.
                return Ok(rennotiaModuloXEntry.ReenviaXEntry(request));

            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }


        [ProducesResponseType(200, Type = typeof(AgendaConsultorOapResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("HabilitaTabsGestao/{Empresa}/{Revenda}")]
        public ActionResult<HabilitaTabsGestaoResponse> HabilitaTabsGestao(int Empresa, int Revenda)
        {
            try
            {
                // Both keys come from the route. The flags object built by the module is the whole
                // response.
                return Ok(atendimentoOficinaModulo.HabilitaTabsGestao(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(InicializaAtendimentoOfiModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("InicializaAtendimentoOfi/{Empresa}/{Revenda}/{Cliente}")]
        public ActionResult<InicializaAtendimentoOfiModel> InicializaAtendimentoOfi(int Empresa, int Revenda, int Cliente)
        {
            try
            {
                // Cliente is an int route value, passed with Empresa and Revenda to the modulo
                // field.
                var result = modulo.InicializaAtendimentoOfi(Empresa, Revenda, Cliente);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(InicializaRecepcaoOfiModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("InicializaRecepcaoOfi/{Empresa}/{Revenda}")]
        public ActionResult<InicializaRecepcaoOfiModel> InicializaRecepcaoOfi(int Empresa, int Revenda)
        {
            try
            {
                // Takes only Empresa and Revenda; no user or contact is involved in this call.
                var result = modulo.InicializaRecepcaoOfi(Empresa, Revenda);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(VerificaAtendimentoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [HttpPost("VerificaAtendimento")]
        public ActionResult<VerificaAtendimentoResponse> VerificaAtendimento(VerificaAtendimentoRequest request)
        {
            try
            {
                // Builds fresh CacGravaContatoCampanhaModulo and CacParametroModulo instances for
                // each call and passes them into VerificaAtendimento. The 208 and 412 responses
                // listed above can only be produced by the catch.
                var gravaContatoCampanhaModulo = new CacGravaContatoCampanhaModulo();
                var cacParametroModulo = new CacParametroModulo();
                var result = modulo.VerificaAtendimento(request, gravaContatoCampanhaModulo, cacParametroModulo);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }
        #region Cruzar informacoes da Oficina

        [HttpPost("MostraTotais")]
        [ProducesResponseType(200, Type = typeof(MostraTotaisResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MostraTotaisResult> MostraTotais(MostraTotaisRequest request)
        {
            try
            {
                // Result comes straight from modulo.MostraTotais for the posted request.
                return Ok(modulo.MostraTotais(request));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [HttpPost("MostraTotalPorTipo")]
        [ProducesResponseType(200, Type = typeof(MostraTotalPorTipoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MostraTotalPorTipoResult> MostraTotalPorTipo(MostraTotalPorTipoRequest request)
        {
            try
            {
                // Three fresh collaborators are created for each request and passed with the
                // request: a piece selection module, a parts parameter module and a contact
                // module.
                return Ok(modulo.MostraTotalPorTipo(request, new SelPecaPaiSelectionModulo(), new PecParametroModulo(), new CacContatoModulo()));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }
        #endregion

        [ProducesResponseType(200, Type = typeof(RetornaMenuConfirmarEntregaClick))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("MenuConfirmarEntregaClick")]
        public ActionResult<RetornaMenuConfirmarEntregaClick> MenuConfirmarEntregaClick(RetornaMenuConfirmarEntregaRequest request)
        {
            try
            {
                // The module builds the whole RetornaMenuConfirmarEntregaClick response. The 412
                // arrives only through the catch.
                return Ok(atendimentoOficinaModulo.MenuConfirmarEntregaClick(request));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ExcluirEntregaClick/{empresa}/{revenda}/{contato}/{usuarioLogado}")]
        public ActionResult<string> ExcluirEntregaClick(int empresa, int revenda, long contato, int usuarioLogado)
        {
            try
            {
                // usuarioLogado is taken from the URL segment, not from any authenticated
                // identity, and is passed on as given.
                return Ok(atendimentoOficinaModulo.ExcluirEntregaClick(empresa, revenda, contato, usuarioLogado));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(AbreTelaConfirmacaoSql))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("AbreTelaConfirmacaoEntregaVeiculo/{empresa}/{revenda}/{contato}")]
        public ActionResult<AbreTelaConfirmacaoSql> AbreTelaConfirmacaoEntregaVeiculo(int empresa, int revenda, long contato)
        {
            try
            {
                // Goes through ofiAtendimentoModulo. All three keys come from the route of this
                // POST, which has no body.
                return Ok(ofiAtendimentoModulo.AbreTelaConfirmacaoEntregaVeiculo(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<FuncaoSimplificadaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("FuncoesAtendimentoOficina")]
        public ActionResult<List<FuncaoSimplificadaModel>> FuncoesAgendaOficina()
        {
            try
            {
                // The set of twenty function codes is fixed here and sent as-is to
                // MostraGrigFuncoes. The response covers only these codes, so offering another
                // function means adding its code to this list.
                var funcoes = new GerFuncaoModulo().MostraGrigFuncoes(new List<int>() { 54, 76, 93, 95, 97, 173, 176, 240, 249, 250, 259, 260, 292, 316, 325, 399, 430, 433, 436, 557 });
                return Ok(funcoes);
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(209, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("GravaSolicitacao")]
        public ActionResult<string> GravaSolicitacao(GravaSolicitacaoModel request)
        {
            try
            {
                // Builds GravaSolicitacaoModulo with new PecParametroModulo and
                // AtendimentoBalcaoModulo collaborators. The 208 confirmation and the 209
                // SelRegistro responses can only reach the client through the catch.
                return Ok(new GravaSolicitacaoModulo().GravaSolicitacao(request, new PecParametroModulo(), new AtendimentoBalcaoModulo()));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ConfiguraCamposTela))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ConfiguraCamposTelaOficina/{empresa}/{revenda}/{usuario}/{codigoOrigem}")]
        public ActionResult<ConfiguraCamposTela> ConfiguraCamposTelaOficina(int empresa, int revenda, int usuario, int codigoOrigem, long? contato)
        {
            try
            {
                // contato is nullable and not in the route, so it binds from the query string and
                // is null when omitted. New HonParametroModulo and CacContatoModulo instances are
                // passed as collaborators.
                return Ok(ofiAtendimentoModulo.ConfiguraCamposTelaOficina(empresa, revenda, usuario, codigoOrigem, contato, new HonParametroModulo(), new CacContatoModulo()));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(CalculaStatusAgendamentoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ValidaCamposAgendarServ/{usuario}/{tipoAba}")]
        public ActionResult<CalculaStatusAgendamentoResponse> ValidaCamposAgendarServ(DadosAgendamentoServRequest request, int usuario, int tipoAba)
        {
            try
            {
                // usuario and tipoAba come from the route and the agenda data from the body. Fresh
                // CacParametroModulo and CacContatoModulo instances are created for each call.
                return Ok(ofiAtendimentoModulo.ValidaCamposAgendarServ(request, usuario, tipoAba, new CacParametroModulo(), new CacContatoModulo()));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }
        [ProducesResponseType(200, Type = typeof(DadosPreviosAgenda))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("AcaoRegistrarAgendarServ/{usuario}/{tipoAba}")]
        public ActionResult<DadosPreviosAgenda> AcaoRegistrarAgendarServ(RegistrarAgendarServ request, int usuario, int tipoAba, int? lembrar = null)
        {
            try
            {
                // lembrar is optional and binds from the query string, null when absent. The call
                // also receives three freshly built collaborators, one of them a new
                // AtendimentoOficinaModulo.
                return Ok(ofiAtendimentoModulo.AcaoRegistrarAgendarServ(request, usuario, tipoAba, lembrar, new CacContatoModulo(), new AtendimentoOficinaModulo(), new CacProvidenciaModulo()));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ConfiguraCamposTela))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("TransferirContatoAgendaServ")]
        public ActionResult<ConfiguraCamposTela> TransferirContatoAgendaServ(TransferirContatoAgenda request)
        {
            try
            {
                // Passes three new modules (contact, providence and parameter) along with the
                // transfer request. The module's ConfiguraCamposTela result is returned.
                return Ok(ofiAtendimentoModulo.TransferirContatoAgendaServ(request, new CacContatoModulo(), new CacProvidenciaModulo(), new CacParametroModulo()));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(MobCheckinModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("ObterCheckinAtendimento/{empresa}/{revenda}/{contato}")]
        public ActionResult<MobCheckinModel> ObterCheckinAtendimento(int empresa, int revenda, int contato)
        {
            try
            {
                // Builds a MobCheckinModulo for each call and returns whatever
                // PesquisarMobCheckinPorContato finds for the three route keys.
                return Ok(new MobCheckinModulo().PesquisarMobCheckinPorContato(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("HabilitarBotaoCheckinOficina/{empresa}/{revenda}")]
        public ActionResult<bool> HabilitarBotaoCheckinOficina(int empresa, int revenda)
        {
            try
            {
                // Passes empresa and revenda plus two string.Empty arguments to
                // UsaCheckInLornerenMotos. Its bool result is returned as the body.
                return Ok(ofiAtendimentoModulo.UsaCheckInLornerenMotos(empresa, revenda, string.Empty, string.Empty));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(DTO.Models.Faturamento.FatVendedor))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("ObterDadosBaseVendedorPorUsuario/{empresa}/{revenda}/{usuario}")]
        public ActionResult<DTO.Models.Faturamento.FatVendedor> ObterDadosBaseVendedorPorUsuario(int empresa, int revenda, int usuario)
        {
            try
            {
                // Builds a FatVendedorModulo for each call, as ObterConsultores does, and returns
                // the FatVendedor data for the route's user.
                return Ok(new MelveLin.Faturamento.Modulo.FatVendedorModulo().ObterDadosBaseVendedorPorUsuario(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode ?? 500, resp.Value);
            }
        }
    }
}
