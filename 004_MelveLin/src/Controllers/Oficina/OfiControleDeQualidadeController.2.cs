/*
 * Quality-control endpoints for workshop service orders: visible inputs, order lists, checklists,
 * rework indexes and reasons, history, parts and services, mechanics, the panel, and road tests
 * with washing status. Each action forwards its route values or JSON body to an
 * OfiControleQualidadeModulo and returns either the result or a fixed success text as 200. All
 * actions except the last two map failures through RetornaMensagemDeErro, with 500 when no status
 * is mapped. Many actions also log the request URL, the serialized input and either the serialized
 * result or the exception message through CNPUtils.GravaLogRequest, but which paths are logged
 * differs per action.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.FluxoOficina.ControleQualidade.OrdemServico;
using MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    public partial class OfiControleDeQualidadeController
    {
        /// <summary>
        /// Initialized whenever the controller is constructed. It serves every action except the
        /// road-test listing, saving, updating and washing-status ones.
        /// </summary>
        OfiControleQualidadeModulo modulo = new OfiControleQualidadeModulo();

        /// <summary>
        /// A second, separate instance of the same module type, used only by the road-test listing,
        /// saving, updating and washing-status actions.
        /// </summary>
        OfiControleQualidadeModulo testeDeRodagemModulo = new OfiControleQualidadeModulo();

        [AcceptVerbs("GET"),Route("InputVisiveisControleQualidade/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(InputVisiveisControleQualidadeModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InputVisiveisControleQualidadeModel> InputVisiveisControleQualidade(int empresa, int revenda)
        {
            try
            {
                // Neither path logs the request here; the module's model goes straight into the
                // 200 reply.
                return Ok(modulo.InputVisiveisControleQualidade(empresa, revenda));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// empresa and revenda come from the route while the filters come from the JSON body, and
        /// the module receives all three together.
        /// </summary>
        [AcceptVerbs("POST"),Route("ObterListaOSControleQualidade/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(IList<RetornoControleQualidadeModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoControleQualidadeModel>> ObterListaOSControleQualidade(int empresa, int revenda, [FromBody]ParametrosControleQualidadeModel controleQualidade)
        {
            try
            {
                var modelo = modulo.ObterListaOSControleQualidade(empresa, revenda, controleQualidade);
                // The result is serialized for the log only after the module returns, so each call
                // writes one entry: the serialized list on success, or the exception message from
                // the catch.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(controleQualidade), Newtonsoft.Json.JsonConvert.SerializeObject(modelo));
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // The failure entry keeps the same URL and serialized input as a success entry but
                // stores erro.Message in place of a result, so the third value tells the two
                // outcomes apart.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(controleQualidade), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"),Route("ObterDadosManutencaoCheckList")]
        [ProducesResponseType(200, Type = typeof(CarregarDadosOSCQModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarDadosOSCQModel> ObterDadosManutencaoCheckList([FromBody]ParametrosCarregarDadosOSCQModel parametrosCarregarDadosOSCQ)
        {
            try
            {
                // The module method is CarregarDadosOSCQ even though the route says
                // ObterDadosManutencaoCheckList. The same ParametrosCarregarDadosOSCQModel body
                // type also feeds ConsultarPecasServicos and ObterListaMecanicos.
                var modelo = modulo.CarregarDadosOSCQ(parametrosCarregarDadosOSCQ);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametrosCarregarDadosOSCQ), Newtonsoft.Json.JsonConvert.SerializeObject(modelo));
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametrosCarregarDadosOSCQ), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("GET"),Route("ObterChecklistRevisao/{empresa}/{revenda}/{contato}/{nroOS}")]
        [ProducesResponseType(200, Type = typeof(IList<ChecklistRevisaoCQModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ChecklistRevisaoCQModel>> ObterChecklistRevisaoCQ(int empresa, int revenda, long contato, long nroOS)
        {
            try
            {
                var modelo = modulo.ObterChecklistRevisaoCQ(empresa, revenda, contato, nroOS);
                // A GET action has no body to serialize, so the log input is text built from the
                // route values. For example, empresa 1, revenda 2, contato 30 and nroOS 400 give
                // "Empresa: 1 / Revenda: 2 / Contato: 30 / NroOs: 400".
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Contato: {contato} / NroOs: {nroOS}", Newtonsoft.Json.JsonConvert.SerializeObject(modelo));
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // The same route-value text is logged on failure, so a failing call can be matched
                // to its parameters next to erro.Message.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Contato: {contato} / NroOs: {nroOS}", erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("GET"), Route("ObterChecklistCortesia/{nroOS}")]
        [ProducesResponseType(200, Type = typeof(IList<ChecklistRevisaoCQModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ChecklistRevisaoCQModel>> ObterChecklistCortesia(int nroOS)
        {
            try
            {
                // Only the order number is used here. nroOS is an int in this action but a long in
                // ObterChecklistRevisaoCQ, and both return lists of ChecklistRevisaoCQModel.
                var modelo = modulo.ObterChecklistCortesia(nroOS);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"NroOs: {nroOS}", Newtonsoft.Json.JsonConvert.SerializeObject(modelo));
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"NroOs: {nroOS}", erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"),Route("ObterDescricaoDetalhada")]
        [ProducesResponseType(200, Type = typeof(DescricaoDetalhadaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DescricaoDetalhadaModel> ObterDescricaoDetalhada([FromBody]ObterDescricaoDetalhadaModel parametros)
        {
            try
            {
                // Reads the description for the posted parameters. GravarDescricaoDetalhada below
                // takes a different body type and returns only a fixed message.
                var result = modulo.ObterDescricaoDetalhada(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"),Route("GravarDescricaoDetalhada")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(401, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarDescricaoDetalhada([FromBody]GravarDescricaoDetalhadaModel parametros)
        {
            try
            {
                // The write returns nothing, so the success log and the 200 body carry the same
                // fixed text: the format string with "Descrição" gives "[Descrição] atualizado(a)
                // com sucesso!".
                modulo.GravarDescricaoDetalhada(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), string.Format("[{0}] atualizado(a) com sucesso!", "Descrição"));
                return Ok(string.Format("[{0}] atualizado(a) com sucesso!", "Descrição"));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(RespostaChecklistCQModel))]
        [ProducesResponseType(401, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST"), Route("ObterRespostaChecklistCQ")]
        public ActionResult<RespostaChecklistCQModel> ObterRespostaChecklistCQ([FromBody]ObterRespostaChecklistCQModel parametros)
        {
            try
            {
                // The route says ObterRespostaChecklistCQ but the module call is
                // ObterRespostaChecklist. The 401 declared above can only come from the status
                // mapped in the catch.
                var result = modulo.ObterRespostaChecklist(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }
        /// <summary>
        /// The body binds straight to the VW checklist item model from DTO.Models.Fabrica.VW rather
        /// than to a request type, so the posted JSON must match that model's properties.
        /// </summary>
        [AcceptVerbs("POST"), Route("GravarRespostaChecklistCQ")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarRespostaChecklistCQ([FromBody]DTO.Models.Fabrica.VW.VwbMobChecklistCqOsItemModel parametros)
        {
            try
            {
                // Called for its effect only; the fixed text "[Checklist] atualizado(a) com
                // sucesso!" is both logged and returned once the call finishes without throwing.
                modulo.GravarRespostaChecklistCQ(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), string.Format("[{0}] atualizado(a) com sucesso!", "Checklist"));
                return Ok(string.Format("[{0}] atualizado(a) com sucesso!", "Checklist"));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ObterIndiceRetrabalhoCQ")]
        [ProducesResponseType(200, Type = typeof(RespostaIndiceRetrabalhoCQModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RespostaIndiceRetrabalhoCQModel> ObterIndiceRetrabalhoCQ([FromBody]IndiceRetrabalhoCQModel parametros)
        {
            try
            {
                // ObterIndiceRetrabalhoCQ and ObterMotivoRetrabalhoCQ below take the same
                // IndiceRetrabalhoCQModel body; they differ only in the module method and the
                // response type.
                var result = modulo.ObterIndiceRetrabalhoCQ(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ObterMotivoRetrabalhoCQ")]
        [ProducesResponseType(200, Type = typeof(RespostaMotivoRetrabalhoCQModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RespostaMotivoRetrabalhoCQModel> ObterMotivoRetrabalhoCQ([FromBody]IndiceRetrabalhoCQModel parametros)
        {
            try
            {
                var result = modulo.ObterMotivoRetrabalhoCQ(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ObterOpcoesMotivoRetrabalhoCQ")]
        [ProducesResponseType(200, Type = typeof(IList<RespostaObterOpcoesMotivoRetrabalhoCQModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RespostaObterOpcoesMotivoRetrabalhoCQModel>> ObterOpcoesMotivoRetrabalhoCQ([FromBody]ObterOpcoesMotivoRetrabalhoCQModel parametros)
        {
            try
            {
                // The options list is serialized into the success log in full, so the entry grows
                // with the number of options returned.
                var result = modulo.ObterOpcoesMotivoRetrabalhoCQ(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ConsultarHistoricoCQ")]
        [ProducesResponseType(200, Type = typeof(IList<RetornoConsultarHistoricoCQModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoConsultarHistoricoCQModel>> ConsultarHistoricoCQ([FromBody]ConsultarHistoricoCQModel parametros)
        {
            try
            {
                // ConsultarHistoricoCQModel is also the body of ObterListaRespostasChecklistCQ, so
                // one set of filters drives both the history list and the checklist-answers
                // detail.
                var result = modulo.ConsultarHistoricoCQ(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ConsultarPecasServicos")]
        [ProducesResponseType(200, Type = typeof(IList<ListaPecasServicosCQModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaPecasServicosCQModel>> ConsultarPecasServicos([FromBody]ParametrosCarregarDadosOSCQModel parametros)
        {
            try
            {
                // Reuses the order-loading parameters of ObterDadosManutencaoCheckList to list the
                // order's parts and services.
                var result = modulo.ConsultarPecasServicos(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ObterListaMecanicos")]
        [ProducesResponseType(200, Type = typeof(IList<RetornoObterListaMecanicosCQModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoObterListaMecanicosCQModel>> ObterListaMecanicos([FromBody]ParametrosCarregarDadosOSCQModel parametros)
        {
            try
            {
                // The same order-loading parameters again, here passed to ObterListaMecanicos.
                var result = modulo.ObterListaMecanicos(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ObterListaOSPainelCQ")]
        [ProducesResponseType(200, Type = typeof(IList<RetornoObterListaOSPainelCQModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoObterListaOSPainelCQModel>> ObterListaOSPainelCQ([FromBody]ObterListaOSPainelCQModel parametros)
        {
            try
            {
                // The whole panel list is serialized into the success log, so a long list produces
                // a long log entry.
                var result = modulo.ObterListaOSPainelCQ(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ObterListaRespostasChecklistCQ")]
        [ProducesResponseType(200, Type = typeof(RetornoObterDetalhesPainelCQModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoObterDetalhesPainelCQModel> ObterListaRespostasChecklistCQ([FromBody]ConsultarHistoricoCQModel parametros)
        {
            try
            {
                // Despite the route name, the declared result is a single
                // RetornoObterDetalhesPainelCQModel, not a list.
                var result = modulo.ObterListaRespostasChecklistCQ(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result));
                return Ok(result);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por retornar uma lista de solicitações para a tela de Controle de Qualidade seguindo os parametros passados.
        /// </summary>
        /// <returns>Retorna uma lista</returns>
        [AcceptVerbs("POST"), Route("ObterListaSolicitacaoOrdemServico")]
        [ProducesResponseType(200, Type = typeof(List<OrdemServicoSolicitacaoResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OrdemServicoSolicitacaoResponse>> ObterListaSolicitacaoOrdemServico([FromBody] OrdemServicoSolicitacaoRequest request)
        {
            try
            {
                // This action and the next log nothing on either path; on failure only the error
                // mapping runs.
                var modelo = modulo.ObterListaSolicitacaoOrdemServico(request);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por retornar os itens da checklist da OS e serviços/peças.
        /// </summary>
        /// <returns>Retorna a checklist da OS.</returns>
        [AcceptVerbs("POST"), Route("ObterListaCheckListOrdemServico")]
        [ProducesResponseType(200, Type = typeof(List<OrdemServicoCheckListResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OrdemServicoCheckListResponse>> ObterListaCheckListOrdemServico([FromBody] OrdemServicoCheckListRequest request)
        {
            try
            {
                // The module is called with true as a second argument, fixed for every request to
                // this route.
                var modelo = modulo.ObterListaCheckListOrdemServico(request, true);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por retornar os itens de checklist da Checklist
        /// </summary>
        /// <returns>Lista de itens da checklist</returns>
        [AcceptVerbs("POST"), Route("ObterListaCheckList")]
        [ProducesResponseType(200, Type = typeof(ObterOrdemServicoResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterOrdemServicoResponse>> ObterListaCheckList([FromBody] ObterOrdemServicoRequest request)
        {
            try
            {
                // From here on, requests are logged only when they fail: the success path returns
                // without calling GravaLogRequest.
                var modelo = modulo.BuscarItensCheckList(request);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // The serialized request is kept with the exception message, so the failing input
                // is recorded next to its error.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(request), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por atualizar a Checklist da OS
        /// </summary>
        /// <returns>Situação da checklist atualizada</returns>
        [AcceptVerbs("POST"), Route("AtualizarListaCheckList")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<string>> AtualizarListaCheckList([FromBody] AtualizarListaCheckListRequest request)
        {
            try
            {
                // AtualizarSituacaoCheckList's result is returned as is, under the List<string>
                // signature; only a failure leaves a log entry.
                var modelo = modulo.AtualizarSituacaoCheckList(request);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(request), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por obter a lista de solicitações de teste de rodagem da OS
        /// </summary>
        /// <returns>Lista de solicitacoes da OS</returns>
        [AcceptVerbs("POST"), Route("ObterSolicitacoesTestesDeRodagem")]
        [ProducesResponseType(200, Type = typeof(ObterSolicitacaoTesteDeRodagemResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterSolicitacaoTesteDeRodagemResponse> ObterListaSolicitacoesTesteDeRodagem([FromBody] ObterListaSolicitacoesRequest request)
        {
            try
            {
                testeDeRodagemModulo.ObterListaSolicitacoesDeTesteResponse(request);
                return Ok(testeDeRodagemModulo.ObterListaSolicitacoesDeTesteResponse(request));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(request), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por obter a lista de testes de rodagem da OS
        /// </summary>
        /// <returns>Lista de testes de rodagem da OS</returns>
        [AcceptVerbs("POST"), Route("ObterTestesDeRodagem")]
        [ProducesResponseType(200, Type = typeof(ObterListaDeTesteResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterListaDeTesteResponse> ObterListaTesteDeRodagem([FromBody] ObterListaTestesDeRodagemRequest request)
        {
            try
            {
                testeDeRodagemModulo.ObterListaTesteDeRodagem(request);
                return Ok(testeDeRodagemModulo.ObterListaTesteDeRodagem(request));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(request), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por Gravar a Teste de Rodagem da OS
        /// </summary>
        /// <returns>Mensagem de sucesso</returns>
        [AcceptVerbs("POST"), Route("GravarTesteDeRodagem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarTesteDeRodagem([FromBody] GravaTesteDeRodagemRequest request)
        {
            try
            {
                testeDeRodagemModulo.GravarTesteDeRodagem(request);
                // The string converts implicitly to ActionResult<string>, giving a 200 with this
                // text once GravarTesteDeRodagem returns without throwing; a success writes no log
                // entry.
                return "Gravação realizada com sucesso!";
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // Only failures are logged for road-test writes, with the serialized request and
                // erro.Message.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(request), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por atualizar a Teste de Rodagem da OS
        /// </summary>
        /// <returns>Mensagem de sucesso</returns>
        [AcceptVerbs("POST"), Route("AtualizarTesteDeRodagem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarTesteDeRodagem([FromBody] AtualizarTesteDeRodagemRequest request)
        {
            try
            {
                testeDeRodagemModulo.AtualizarTesteDeRodagem(request);
                // Same shape as GravarTesteDeRodagem: nothing the module returns is used here, and
                // the fixed text becomes the 200 body.
                return "Teste de Rodagem atualizado com sucesso!";
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(request), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }
        /// <summary>
        /// Responsável por atualizar o Status da lavagem no Teste de Rodagem da OS
        /// </summary>
        [AcceptVerbs("POST"), Route("AtualizarStatusLavagem")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AtualizarStatusLavagem([FromBody] AtualizarStatusLavagemRequest request)
        {
            try
            {
                // The module's bool converts implicitly to ActionResult<bool>, so both true and
                // false are sent as 200. Only an exception leads to another status.
                return testeDeRodagemModulo.AtualizarStatusLavagem(request);
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(request), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        [HttpPostBeltaro("ValoresCbManutencao")]
        public ActionResult<Dictionary<int, string>> ValoresCbManutencao()
        {
            // No try/catch and no logging: an exception from the module is not mapped by
            // RetornaMensagemDeErro. The dictionary pairs int keys with string values.
            return Ok(modulo.ValoresCbManutencao());
        }

        [HttpPostBeltaro("ValoresCbInspFinalizada")]
        public ActionResult<Dictionary<int, string>> ValoresCbInspFinalizada()
        {
            // Same shape as ValoresCbManutencao, reading its values from ValoresCbInspFinalizada
            // instead.
            return Ok(modulo.ValoresCbInspFinalizada());
        }
    }
}
