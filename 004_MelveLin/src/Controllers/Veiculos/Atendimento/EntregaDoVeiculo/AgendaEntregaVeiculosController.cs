/*
 * Exposes the vehicle delivery scheduling screen as HTTP endpoints under one base route. Each
 * action takes its input from the route, query or body, passes it to a module object and wraps the
 * result in an ActionResult. Most actions use the shared `modulo` field; the others create their
 * own module instance or call a static `SelRegistro` helper on the filter type. The grid, PDF
 * report and CSV export share one first step: they build an `AgendaEntregaVeiculosModel` from the
 * request with `PreencheModelPelaRequisicao`. Every action ends in the same catch block, which
 * turns any exception into a status code and body through `RetornaMensagemDeErro`. The controller
 * itself enforces no order of calls between endpoints.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculo;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using BeltaroExceptionManager = MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulos;

namespace MelveLin.Controllers.Veiculos.Atendimento.EntregaDoVeiculo
{
    [Route("Veiculos/Atendimento/EntregaDoVeiculo/AgendarEntrega")]
    [ApiController]
    public partial class AgendaEntregaVeiculosController : ControllerBase
    {
        /// <summary>
        /// The initializer runs each time the controller is constructed, and ASP.NET Core creates a
        /// controller per request by default, so actions in one request share this instance and
        /// separate requests do not. Actions that build their own module objects never touch it.
        /// </summary>
        AgendaEntregaVeiculosModulo modulo = new AgendaEntregaVeiculosModulo();

        #region Grid
        /// <summary>
        /// Loads the grid rows. The body is first converted into an `AgendaEntregaVeiculosModel`,
        /// and only that model, not the raw request, reaches `BuscarAgendaEntregaVeiculos`. With
        /// `[ApiController]`, a body that fails model validation gets an automatic 400 before this
        /// method runs.
        /// </summary>
        [HttpPost, Route("ObterAgendaEntregaVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<AgendaEntregaVeiculosResultadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<AgendaEntregaVeiculosResultadoModel>> ObterAgendaEntregaVeiculos(AgendaEntregaVeiculosRequest request)
        {
            try
            {
                // The model starts empty and `PreencheModelPelaRequisicao` fills it. The report
                // and CSV actions repeat these same two steps, so the grid, the PDF and the export
                // read the request's filters in the same way.
                AgendaEntregaVeiculosModel model = new AgendaEntregaVeiculosModel();
                model.PreencheModelPelaRequisicao(request);

                // Whatever the module returns goes to the client unchanged inside `Ok`, so an
                // empty result is still a 200 with an empty body value rather than a 404.
                var retorno = modulo.BuscarAgendaEntregaVeiculos(model);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // All actions share this conversion. `RetornaMensagemDeErro` yields a result whose
                // `StatusCode` may be null, and the `?? 500` falls back to 500 in that case. A
                // `BeltaroException` created with 412, as in `BotaoOk`, comes back as a 412 with
                // its message.
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

        #region Botões
        /// <summary>
        /// Confirms a delivery. The action fetches a message from the module's dictionary and
        /// passes it, together with the request, to `ConfirmarEntrega`. The module's return value
        /// becomes the response directly; this method does not wrap it in `Ok`.
        /// </summary>
        [HttpPost, Route("ConfirmarEntrega")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<object> ConfirmarEntrega(ConfirmarEntregaRequest request)
        {
            try
            {
                // The lookup must run before `ConfirmarEntrega`, because its result is an argument
                // to that call. Key 1 and the client's answer to the confirmation dialog select
                // the entry.
                var retorno = modulo.DicionarioMessage(1, request.DialogoConfirmacaoResposta);
                return modulo.ConfirmarEntrega(request, retorno);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route name `SelecionaMecanico` differs from the method name, and clients call the
        /// route. The body binds into an `OfiMecanicoModulo` that serves only as the filter. A
        /// separate new `OfiMecanicoModulo` runs the query with that filter as its named argument.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaMecanico")]
        [ProducesResponseType(200, Type = typeof(List<SelRegistro>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelOfiNomeMecanico(OfiMecanicoModulo pFiltro)
        {
            try
            {
                return Ok(new OfiMecanicoModulo().SelOfiNomeMecanico(pFiltro: pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Builds the schedule report from the same filters as the grid. The request becomes an
        /// `AgendaEntregaVeiculosModel`, which is wrapped in a
        /// `RelatorioAgendaEntregaVeiculoModel`. The output of `GeraRelatorio` is served as
        /// `application/pdf`.
        /// </summary>
        [HttpPost, Route("GeraRelatorioAgendaEntregaVeiculo")]
        [ProducesResponseType(200, Type = typeof(System.IO.File))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult GeraRelatorioAgendaEntregaVeiculo(AgendaEntregaVeiculosRequest request)
        {
            try
            {
                AgendaEntregaVeiculosModel model = new AgendaEntregaVeiculosModel();
                model.PreencheModelPelaRequisicao(request);

                var RelatorioAgendaEntregaVeiculoModel = new RelatorioAgendaEntregaVeiculoModel(model);

                // The download name is only a random number. `new Random().Next()` returns a value
                // from 0 up to, but not including, `int.MaxValue`, for example "1804289383.pdf".
                // Each call creates a new `Random`, so the name carries no information about the
                // report's content.
                return File(RelatorioAgendaEntregaVeiculoModel.GeraRelatorio(), "application/pdf", new Random().Next().ToString() + ".pdf");
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Exports the chosen grid rows as CSV. `Selecionados` is a comma-separated string of row
        /// keys. It is split into a list and passed to the module together with the same filter
        /// model the grid uses. If `Selecionados` is null, `Split` throws, and the request ends in
        /// the catch block like any other failure.
        /// </summary>
        [HttpPost, Route("ExportarParaCsv")]
        [ProducesResponseType(200, Type = typeof(System.IO.File))]
        [ProducesResponseType(500, Type = null)]
        public ActionResult ExportarToCsv(AgendaEntregaVeiculosExportRequest request)
        {
            try
            {
                // Splitting keeps empty entries. "10,20" gives ["10","20"], "10,,20" gives
                // ["10","","20"], and an empty string gives a one-item list holding "". The module
                // receives these lists as-is.
                var selecionados = request.Selecionados.Split(",");

                AgendaEntregaVeiculosModel model = new AgendaEntregaVeiculosModel();
                model.PreencheModelPelaRequisicao(request);

                var bytes = modulo.ExportarToCsv(model, selecionados.ToList());
                // Unlike the PDF action, this one sets no download name. The response carries only
                // the CSV bytes and the `text/csv` content type.
                return new FileContentResult(bytes, "text/csv");
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }

        /// <summary>
        /// Returns the revendas of one empresa. A route value that does not parse as an int fails
        /// model binding, and `[ApiController]` answers that with a 400 before the module is
        /// called.
        /// </summary>
        [HttpGet, Route("ObterRevendas/{empresa}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ObterRevendas(int empresa)
        {
            try
            {
                return Ok(modulo.BuscarRevendas(empresa));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }
        /// <summary>
        /// Loads the initial data for the screen. `UsuarioLogado` is declared nullable, but
        /// `GetValueOrDefault(0)` means the module always gets an int. It receives 0 whenever the
        /// value is null.
        /// </summary>
        [HttpGet, Route("inicializaTela/{empresa}/{revenda}/{UsuarioLogado}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<object> inicializaTela(int empresa, int revenda, int? UsuarioLogado)
        {
            try
            {
                return Ok(modulo.InicializaTela(empresa,revenda, UsuarioLogado.GetValueOrDefault(0)));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// `marca` is taken from the route as raw text and reaches `BuscarEmpresasRevendasPorMarca`
        /// without any trimming or checking in this action.
        /// </summary>
        [HttpGet, Route("ObterEmpresasRevendasPorMarca/{marca}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ObterEmpresasRevendasPorMarca(string marca)
        {
            try
            {
                return Ok(modulo.BuscarEmpresasRevendasPorMarca(marca));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }
        #endregion

        #region Select registro
        /// <summary>
        /// The filter bound from the body is passed to a static method on its own type. The
        /// returned `SelRegistro` converts implicitly into `ActionResult&lt;SelRegistro&gt;`, so
        /// success is a 200 even without `Ok`.
        /// </summary>
        [HttpPost, Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroAgendaEntregaVeiculosVendedor pFiltro)
        {
            try
            {
                return SelRegistroAgendaEntregaVeiculosVendedor.SelRegistroVendedor(pFiltro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// `Selecionados` is a simple string that does not appear in the route template. Under
        /// `[ApiController]` rules it therefore binds from the query string, not the body. This
        /// helper is an instance method, so a new object is created for each call.
        /// </summary>
        [HttpPost, Route("SelRegistroDadosAgendamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAgendaEntregaDadosAgendamento(string Selecionados)
        {
            try
            {
                SelRegistroAgendaEntregaVeiculosDadosAgendamento selRegistro = new SelRegistroAgendaEntregaVeiculosDadosAgendamento();
                return selRegistro.SelRegistroDadosAgendamento(Selecionados);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Takes no input from the request. `SelecionaEmpresaRevenda` always receives the same
        /// fixed empty-string argument, so every caller gets the same lookup.
        /// </summary>
        [HttpGet, Route("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda()
        {
            try
            {
                GerRevendaModulo gerRevendaMod = new GerRevendaModulo();
                return gerRevendaMod.SelecionaEmpresaRevenda("");
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Same pattern as `SelRegistroVendedor`: a static helper on the bound filter type does the
        /// lookup, and its result is returned without `Ok`.
        /// </summary>
        [HttpPost, Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(SelRegistroAgendaEntregaVeiculosDepartamento pFiltro)
        {
            try
            {
                return SelRegistroAgendaEntregaVeiculosDepartamento.SelRegistroDepartamento(pFiltro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Has no parameters. The list from `ComboGrupoMarca` is returned inside `Ok` as-is.
        /// </summary>
        [HttpGet, Route("ComboGrupoMarca")]
        [ProducesResponseType(200, Type = typeof(List<GrupoMarcaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<GrupoMarcaModel>> GetComboGrupoMarca()
        {
            try
            {
                return Ok(modulo.ComboGrupoMarca());
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }

        /// <summary>
        /// Searches for records to insert into the schedule. `empresa` and `revenda` come from the
        /// route and the search filter comes from the body. All three are passed to `BuscarInserir`
        /// in that order.
        /// </summary>
        [HttpPost, Route("BuscarInserir/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<AgendaEntregaVeiculosResultadoInserirModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<AgendaEntregaVeiculosResultadoInserirModel>> BuscarInserir(int empresa, int revenda, AgendaEntregaVeiculosConsultaInserirModel model)
        {
            try
            {
                return Ok(modulo.BuscarInserir(empresa, revenda, model));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route is given inside `HttpPost` instead of a separate `Route` attribute, which has
        /// the same effect. A new `VeiCheckListModulo` runs the checklist lookup.
        /// </summary>
        [HttpPost("SelRegistroCheckList")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCheckList(SelRegistroCheckListModel filtro)
        {
            try
            {
                VeiCheckListModulo mod = new VeiCheckListModulo();
                return mod.SelRegistroCheckList(filtro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Updates a checklist and returns the resulting list. It accepts PUT only. The body has
        /// two parts: the new data and the identifier of the record it replaces. They are passed to
        /// the module in that order.
        /// </summary>
        [AcceptVerbs("PUT"), Route("RealizaAlteracaoRetornaLista")]
        [ProducesResponseType(200, Type = typeof(List<MelveLin.DTO.Requests.Veiculo.VeiPropostaCheckListModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.DTO.Requests.Veiculo.VeiPropostaCheckListModel>> RealizaAlteracaoRetornaLista(MelveLin.DTO.Requests.Veiculo.VeiPropostaCheckListEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(new VeiPropostaCheckListModulo().RealizaAlteracaoRetornaLista(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Confirms a checklist import through a new `VeiPropostaCheckListModulo`. The module's
        /// result converts directly into the response, without `Ok`.
        /// </summary>
        [HttpPost("ConfirmarImportacaoChecklist")]
        [ProducesResponseType(200, Type = typeof(List<MelveLin.DTO.Requests.Veiculo.VeiPropostaCheckListModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.DTO.Requests.Veiculo.VeiPropostaCheckListModel>> ConfirmarImportacaoChecklist(MelveLin.DTO.Requests.Veiculo.ConfirmarImportacaoChecklistModel filtro)
        {
            try
            {
                VeiPropostaCheckListModulo mod = new VeiPropostaCheckListModulo();
                return mod.ConfirmarImportacaoChecklist(filtro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Loads the data of one selected schedule entry. The body model is forwarded to
        /// `modulo.Selecionar`, and its result is returned in `Ok`.
        /// </summary>
        [HttpPost, Route("Selecionar")]
        [ProducesResponseType(200, Type = typeof(AgendaEntregaVeiculosSelecionadoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<AgendaEntregaVeiculosSelecionadoModel> Selecionar(AgendaEntregaSelecionarModel model)
        {
            try
            {
                return Ok(modulo.Selecionar(model));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Deletes a schedule entry identified by five route segments, copied one by one into an
        /// `ExcluirAgendaEntregaModel`. Because each value is a path segment, a `DataHoraPrevista`
        /// written with '/' separators splits into extra segments, and the route no longer matches.
        /// </summary>
        [HttpDelete, Route("ExcluirAgendaEntrega/{Empresa}/{Revenda}/{ResponsavelEntrega}/{DataHoraPrevista}/{Proposta}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> Delete(int Empresa, int Revenda, string ResponsavelEntrega, DateTime DataHoraPrevista, int Proposta)
        {
            try
            {
                var model = new ExcluirAgendaEntregaModel();
                model.Empresa = Empresa;
                model.Revenda = Revenda;
                model.ResponsavelEntrega = ResponsavelEntrega;
                model.DataHoraPrevista = DataHoraPrevista;
                model.Proposta = Proposta;
                // The module's return value, declared here as a string, goes back in `Ok`.
                // Failures inside the module reach the shared catch block.
                return Ok(modulo.ExcluirAgendaEntrega(model));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Static helper on the bound filter type, the same pattern as the vendedor and
        /// departamento lookups.
        /// </summary>
        [HttpPost, Route("SelRegistroResponsavelEntrega")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroResponsavelEntrega(SelRegistroAgendaEntregaVeiculosResponsavelEntrega pFiltro)
        {
            try
            {
                return SelRegistroAgendaEntregaVeiculosResponsavelEntrega.SelRegistroResponsavelEntrega(pFiltro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Unlike the other static helpers, this one gets a second argument fixed at `true`. A
        /// client cannot change it through this endpoint.
        /// </summary>
        [HttpPost, Route("SelRegistroSituacaoProposta")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSituacaoProposta(SelRegistroAgendaEntregaVeiculosSituacaoProposta pFiltro)
        {
            try
            {
                return SelRegistroAgendaEntregaVeiculosSituacaoProposta.SelRegistroSituacaoProposta(pFiltro, true);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Static helper on the bound filter type. The result returns without `Ok`.
        /// </summary>
        [HttpPost, Route("SelRegistroSituacaoVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSituacaoVeiculo(SelRegistroAgendaEntregaVeiculosSituacaoVeiculo pFiltro)
        {
            try
            {
                return SelRegistroAgendaEntregaVeiculosSituacaoVeiculo.SelRegistroSituacaoVeiculo(pFiltro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Creates a new helper instance for each call, unlike the static-style lookups nearby.
        /// </summary>
        [HttpPost, Route("SelRegistroHorarioPrevisaoEntrega")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroHorarioPrevisaoEntrega(SelRegistroAgendaEntregaVeiculosHorarioPrevisaoEntrega pFiltro)
        {
            try
            {
                return new SelRegistroAgendaEntregaVeiculosHorarioPrevisaoEntrega().SelRegistroHorarioPrevisaoEntrega(pFiltro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// As with the mechanic lookup, the body binds into a `VeiCombustivelModulo` used only as
        /// the filter. A second, new instance runs `SelRegistroVeiCombustivel` with it.
        /// </summary>
        [HttpPost, Route("SelRegistroCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCombustivel(VeiCombustivelModulo pFiltro)
        {
            try
            {
                VeiCombustivelModulo mod = new VeiCombustivelModulo();
                return mod.SelRegistroVeiCombustivel(pFiltro: pFiltro);
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

        #region Comboboxs
        /// <summary>
        /// Model combo for one empresa, taken from the route.
        /// </summary>
        [HttpGet, Route("GetComboModelo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ComboVeiModeloModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ComboVeiModeloModel>> GetComboModelo(int empresa)
        {
            try
            {
                return Ok(modulo.ComboModelo(empresa));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }

        /// <summary>
        /// Colour combo for one empresa, taken from the route.
        /// </summary>
        [HttpGet, Route("GetComboCor/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiCorModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiCorModel>> GetComboCor(int empresa)
        {
            try
            {
                return Ok(modulo.ComboCor(empresa));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }

        /// <summary>
        /// Vehicle-use-type combo. It needs both `empresa` and `revenda` from the route.
        /// </summary>
        [HttpGet, Route("ObterTipoUsoVeiculo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ComboVeiTipoUsoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ComboVeiTipoUsoModel>> GetComboTipoUsoVeiculo(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.ComboTipoUsoVeiculo(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }
        #endregion

        #region Itens de integração 
        /// <summary>
        /// Saves a schedule entry. `model` comes from the body. `perguntaConfirmarAgendamento` is a
        /// simple optional string, so it binds from the query string and is null when absent. The
        /// string returned by the module is the only outcome signal: null or empty means saved, and
        /// any other text goes back to the client as described below.
        /// </summary>
        [HttpPost, Route("BotaoOk")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult BotaoOk(InserirOkModel model, string? perguntaConfirmarAgendamento = null)
        {
            try
            {
                string retorno = modulo.BotaoOkClick(model, perguntaConfirmarAgendamento);
                // A message is raised as a BeltaroException with status 412, so the shared handler
                // sends it back as a 412 with that text. A caller treats 412 as a message to show,
                // not as a server failure.
                if (!String.IsNullOrEmpty(retorno))
                    throw new BeltaroExceptionManager.BeltaroException(retorno, null, 412);
                // This fixed text is the whole success response. Nothing the module produced is
                // included in it.
                return Ok("Agendamento salvo com sucesso.");
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Starts the integration again for one vehicle and proposal. All four values come from the
        /// route, and `veiculo` is a free-text segment. `Ok()` has no body, so a caller learns of
        /// success only from the 200 status.
        /// </summary>
        [HttpPost, Route("ReintegrarSalesforce/{empresa}/{revenda}/{veiculo}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult ReintegrarSalesforceClick(int empresa, int revenda, string veiculo, int proposta)
        {
            try
            {
                modulo.IntegraSales(empresa, revenda, veiculo, proposta);
                return Ok();
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

        /// <summary>
        /// Updates the last-agenda date through a new `VeiParametroModulo`, named with its full
        /// namespace. `ultimaAgenda` is a `DateTime` parsed from a path segment, so the '/' limit
        /// described for the delete route applies here too. The module's string result goes back in
        /// `Ok`.
        /// </summary>
        [AcceptVerbs("POST"), Route("AlteraUltimaAgenda/{empresa}/{revenda}/{ultimaAgenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlterarUltimaAgenda(int empresa, int revenda, DateTime ultimaAgenda)
        {
            try
            {
                return Ok(new MelveLin.Veiculo.Modulo.VeiParametroModulo().AlteraUltimaAgenda(empresa, revenda, ultimaAgenda));
            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
