/*
 * Exposes the workshop scheduling screens as HTTP endpoints under the
 * FluxoOficina/Agendamento/Agenda route, for mechanic and consultant agendas, appointment saving
 * and cancelling, vehicle reception, linked documents and the lookup lists the screens fill in.
 * Each action takes its route, query or body values, hands them unchanged to one module method,
 * and returns the result wrapped in Ok. Modules used by many actions are readonly fields created
 * with the controller, while others are created inside the action for that call only. Two actions
 * return file content instead of JSON, and several return a fixed confirmation text once the
 * module call finishes. The controller neither enforces an order between calls nor keeps anything
 * between them; each request depends only on its own input.
 */
using MelveLin.DTO.Models.Updates;
using MelveLin.Fabrica.Zalvirio.Modulo;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using MimeKit;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.Application.VEP.Modulo.Gestao;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculo;
using MelveLin.DTO.Responses.Geral;
using MelveLin.DTO.Models.CRM;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.Application.VEP.Modulo.Gestao;
using MelveLin.Veiculo.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.Oficina.Modulo;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Controllers.FluxoOficina.Agendamento
{
    ///<summary>
    /// Classe AgendaController
    ///</summary>
    [Route("FluxoOficina/Agendamento/Agenda")]
    [ApiController]
    public class AgendaController : MelveLinControllerBase<AgendaController>
    {
        /// <summary>
        /// Shared by the scheduling actions: agendas, saving, testing, recall, solicitations, parts
        /// and services, linked documents and plate or chassis changes. ASP.NET Core builds a
        /// controller for each request, so this and the other module fields are new per request and
        /// are never shared between requests.
        /// </summary>
        readonly AgendamentoModulo agendamentoModulo = new();
        /// <summary>
        /// Used only by SelRegistroUsuario.
        /// </summary>
        readonly GerUsuario gerUsuarioModulo = new();
        /// <summary>
        /// Used only by GetFormaContato.
        /// </summary>
        readonly CacFormaContatoModulo cacFormaContatoModulo = new();
        /// <summary>
        /// Used only by GetGerDepartamento.
        /// </summary>
        readonly GerDepartamentoModulo gerDepartamentoModulo = new();
        /// <summary>
        /// Used only by ObterListaOrigemTrafego.
        /// </summary>
        readonly CacOrigemTrafegoModulo cacOrigemTrafegoModulo = new();
        /// <summary>
        /// Used only by ObterListaSubTipoContato.
        /// </summary>
        readonly DistribuiContatosModulo distribuiContatosModulo = new();
        /// <summary>
        /// Used only by GetWebServices.
        /// </summary>
        readonly VeiModeloModulo veiModeloModulo = new();
        /// <summary>
        /// Used only by ObterListaObterTipoServico.
        /// </summary>
        readonly OfiTipoServicoModulo ofiTipoServicoModulo = new();
        /// <summary>
        /// Used only by GetOfiMntLocalizacaoProblema.
        /// </summary>
        readonly OfiLocalizacaoProblemaModulo ofiLocalizacaoProblemaModulo = new();
        /// <summary>
        /// Used only by ObterListaRegistroProblema.
        /// </summary>
        readonly OfiRegistroProblemaModulo ofiRegistroProblemaModulo = new();
        /// <summary>
        /// Used by SelRegistroVeiculosCliente, TrocaVeiculoCliente and ClassificarVeiculo.
        /// </summary>
        readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new();
        /// <summary>
        /// Used only by SelRegistroClienteEnderecoRecolha.
        /// </summary>
        readonly FatClienteEnderecoModulo fatClienteEnderecoModulo = new();
        /// <summary>
        /// Used only by SelRegistroTipoRevisao.
        /// </summary>
        readonly OfiCicloTabPeriodicosItensModulo ofiCicloTabPeriodicosItensModulo = new();
        /// <summary>
        /// Used only by ObterListaPecasServicos.
        /// </summary>
        readonly PecKitServicoModulo pecKitServicoModulo = new();
        /// <summary>
        /// Written with its full namespace, and used only by ObterSolicitacoesPreDeterminadas.
        /// </summary>
        readonly MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo checkinOficinaMetodosModulo = new();
        /// <summary>
        /// Serves the vehicle reception and start-of-service actions, which send back rows in the
        /// ObterAgendaConsultorResponse shape.
        /// </summary>
        readonly OfiAtendimentoModulo ofiAtendimentoModulo = new();
        /// <summary>
        /// Used only by SelRegistroAssistenciaTecnica.
        /// </summary>
        readonly VwbMontadoraAssistTecnicaModulo vwbMontadoraAssistTecnica = new();
        /// <summary>
        /// Used only by SelRegistroCausadorProblema.
        /// </summary>
        readonly VwbMontadoraCausadorProbModulo vwbMontadoraCausadorProb = new();
        /// <summary>
        /// Used only by SelRegistroCodFalha.
        /// </summary>
        readonly VwbMontadoraCodFalhaModulo vwbMontadoraCodFalhaModulo = new();

        /// <summary>
        /// Endpoint para retornar a agenda dos mecanicos
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterAgendaMecanico")]
        public ActionResult<List<ObterAgendaMecanicoResponse>> ObterAgendaMecanico(ObterAgendaMecanicoRequest request)
        {
            // A new HyuParametroModulo is built on every call and passed with the request, so the
            // agenda module gets a fresh instance each time and none is kept on the controller.
            return Ok(agendamentoModulo.ObterAgendaMecanico(request, new HyuParametroModulo()));
        }

        /// <summary>
        /// Endpoint para retornar a agenda dos consultores
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterAgendaConsultor")]
        public ActionResult<List<ObterAgendaConsultorResponse>> AtualizarAgendaConsultor(ObterAgendaConsultorRequest request)
        {
            // Reached through the ObterAgendaConsultor route, whatever the method name says; it
            // only forwards the request and returns the module's list as is.
            return Ok(agendamentoModulo.ObterAgendaConsultor(request));
        }

        /// <summary>
        /// Endpoint para confirmar um agendamento no consultor
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ConfirmarAgendamentoConsultor")]
        public ActionResult<string> ConfirmarAgendamentoConsultor(VeiAtualizaCRMFCAModel request)
        {
			// The request body binds to VeiAtualizaCRMFCAModel, and the module's string comes back
			// unchanged as the 200 body.
			return Ok(agendamentoModulo.ConfirmarAgendamentoConsultor(request));

		}

		/// <summary>
		/// Endpoint para cancelar um agendamento no consultor
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		[HttpPostBeltaro("CancelarAgendamentoConsultor")]
		public ActionResult<string> CancelarAgendamentoConsultor(ExcluirAgendamentoConsultorModel request)
		{
			// Returns the module's string result as is; an exception thrown by the module is not
			// caught here.
			return Ok(agendamentoModulo.CancelarAgendamentoConsultor(request));
		}

		/// <summary>
		/// Endpoint para retornar a lista de usuarios
		/// </summary>
		/// <returns></returns>
		[HttpPostBeltaro("SelRegistroUsuario")]
        public ActionResult<SelRegistro> SelRegistroUsuario()
        {
            // Takes no filter, so the module's full result goes back to the caller.
            return Ok(gerUsuarioModulo.SelRegistroUsuario());
        }

        /// <summary>
        /// Endpoint para retornar os veiculos do cliente
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("SelRegistroVeiculosCliente")]
        public ActionResult<SelRegistro> SelRegistroVeiculosCliente(SelRegistroVeiculosClienteRequest pFiltro)
        {
            // The filter comes from the POST body and goes to the module without checks.
            return Ok(ofiFichaSeguimentoModulo.SelRegistroVeiculosCliente(pFiltro));
        }

        /// <summary>
        /// Endpoint para retornar o veiculo pelo chassi no cliente
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="codigoCliente"></param>
        /// <param name="usuario"></param>
        /// <param name="chassi"></param>
        /// <param name="placa"></param>
        /// <returns></returns>
        [HttpGetBeltaro("ObterVeiculoChassi/{empresa}/{revenda}/{codigoCliente}/{usuario}/{chassi}/{placa}")]
        public ActionResult<TrocaVeiculoCliente> TrocaVeiculoCliente(int empresa, int revenda, int codigoCliente, int usuario, string chassi, string placa)
        {
            // Served at the ObterVeiculoChassi route, and all six segments are required; a segment
            // that does not parse as int fails binding, and ApiController then answers 400 before
            // this code runs.
            return Ok(ofiFichaSeguimentoModulo.TrocaVeiculoCliente(empresa, revenda, codigoCliente, usuario, chassi, placa));
        }

        /// <summary>
        /// Endpoint para retornar a lista de formas de contato
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        [HttpGetBeltaro("ObterFormasContato/{empresa}")]
        public ActionResult<Cac_FormaContatoModel[]> GetFormaContato(int empresa)
        {
            // Only the company code from the route is used as a filter.
            return Ok(cacFormaContatoModulo.GetFormaContato(empresa));
        }

        /// <summary>
        /// Endpoint para retornar a lista de departamento
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param> 
        /// <returns></returns>
        [HttpGetBeltaro("GerDepartamento/{empresa}/{revenda}")]
        public ActionResult<List<GerDepartamentoManutencao>> GetGerDepartamento(int empresa, int revenda)
        {
            // The fixed "O" third argument is always sent, so callers can choose only company and
            // store.
            return Ok(gerDepartamentoModulo.GetListGerDepartamento(empresa, revenda, "O"));
        }

        /// <summary>
        /// Endpoint para retornar a lista de tipo de contatos
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("ObterListaTipoContato/{empresa}")]
        public ActionResult<List<CacTipoContatoBaseModel>> ObterListaTipoContatos(int empresa)
        {
            // A new CacTipoContatoModulo is created on each call, and the fixed string argument is
            // always the same for this endpoint.
            return Ok(new CacTipoContatoModulo().GetTiposContatoBase(empresa, "DES_TIPO_CONTATO"));
        }

        /// <summary>
        /// Endpoint para retornar a lista de origem tráfego
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("ObterListaOrigemTrafego/{empresa}/{revenda}/{departamento}")]
        public ActionResult<List<OrigemTrafegoResponse>> ObterListaOrigemTrafego(int empresa, int revenda, int departamento)
        {
            // Company, store and department all come from the route and are forwarded in that
            // order.
            return Ok(cacOrigemTrafegoModulo.RetornaListaOrigemTrafego(empresa, revenda, departamento));
        }

        /// <summary>
        /// Endpoint para retornar a lista de sub tipo de contatos
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("ObterListaSubTipoContato/{empresa}/{tipoContato}")]
        public ActionResult<List<CacSubTipoContatoBaseModel>> ObterListaSubTipoContato(int empresa, long tipoContato)
        {
            // tipoContato is long, so route values beyond int range still bind; the fixed string
            // argument goes to the module unchanged.
            return Ok(distribuiContatosModulo.ObterListaSubTipoContato(empresa, tipoContato, "SUB_TIPO_CONTATO"));
        }

        /// <summary>
        /// Endpoint para retornar o modelo
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("ObterModeloDescricao/{empresa}")]
        public ActionResult<VeiModeloModel[]> GetWebServices(int empresa)
        {
            // Reached at ObterModeloDescricao despite the method name, and filtered only by
            // company.
            return Ok(veiModeloModulo.GetModelo(empresa));
        }

        /// <summary>
        /// Endpoint para retornar a lista tipo de serviço
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        [HttpGetBeltaro("ObterListaObterTipoServico/{empresa}/{revenda}", [Permissoes.OficinaAgendamentoVisualizar])]

        public ActionResult<List<ObterTipoServicoResult>> ObterListaObterTipoServico(int empresa, int revenda)
        {
            // null is always passed as the third argument, so this endpoint never gives the module
            // a value for it.
            return Ok(ofiTipoServicoModulo.ObterListaObterTipoServico(empresa, revenda, null));
        }

        /// <summary>
        /// Endpoint para retornar a lista de endereço de recolha
        /// </summary>
        /// <param name="CodigoCliente"></param>
        /// <param name="NumeroEnderecoEntrega"></param>
        /// <returns></returns>
        [HttpGetBeltaro("SelRegistroClienteEnderecoRecolha/{CodigoCliente}")]
        public ActionResult<SelRegistro> SelRegistroClienteEnderecoRecolha(int CodigoCliente, int? NumeroEnderecoEntrega)
        {
            // NumeroEnderecoEntrega is missing from the route template, so it binds from the query
            // string and arrives as null when left out.
            return Ok(fatClienteEnderecoModulo.SelRegistroClienteEnderecoRecolha(CodigoCliente, NumeroEnderecoEntrega));
        }

        /// <summary>
        /// Endpoint para retornar a lista de localização de problema
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        [HttpGetBeltaro("ObterListaLocalizacaoProblema/{empresa}")]

        public ActionResult<List<OfiLocalizacaoProblemaModel>> GetOfiMntLocalizacaoProblema(int empresa)
        {
            // Forwards the company code and returns the module's list without changes.
            return Ok(ofiLocalizacaoProblemaModulo.GetOfiMntLocalizacaoProblema(empresa));
        }

        /// <summary>
        /// Endpoint para retornar a lista de registro de problema
        /// </summary>
        /// <param name="dadosOrigem"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterListaRegistroProblema")]
        public ActionResult<List<OfiRegistroProblemaModel>> ObterListaRegistroProblema(ConsultaOfiRegistroProblema dadosOrigem)
        {
            // The query criteria arrive as a POST body instead of route values, and are forwarded
            // as is.
            return Ok(ofiRegistroProblemaModulo.GetOfiRegistroProblema(dadosOrigem));
        }

        /// <summary>
        /// Endpoint para retornar a lista de peças e serviços
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("ObterListaPecasServicos/{Empresa}/{Revenda}/{Contato}", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<List<PecasServicosAgendamentoResponse>> ObterListaPecasServicos(int Empresa, int Revenda, long Contato)
        {
            // Contato is long here, and with company and store picks the set of parts and services
            // the module returns.
            return Ok(pecKitServicoModulo.ObterPecasServicosAgendamento(Empresa, Revenda, Contato));
        }

        /// <summary>
        /// Endpoint para iniciar um agendamento
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("IniciarAgendamento", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<IniciarAgendamentoResponse> IniciarAgendamento(IniciarAgendamentoRequest request)
        {
            // The request is forwarded and the module's response object returned untouched.
            return Ok(agendamentoModulo.IniciarAgendamento(request));
        }

        /// <summary>
        /// Endpoint para retornar a lista de solicitações vw (tabelas de montadora de veículos teltara
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("RetornaSolicitacoesVw")]
        public ActionResult<List<IdProcessoDescricaoModel>> RetornaSolicitacoesVw()
        {
            // Takes no input; a new GerTabelasModulo is built for each call.
            return Ok(new GerTabelasModulo().RetornaProcessoVw());
        }

        /// <summary>
        /// Endpoint para testar se a solicitação pode ser atendida
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("TestaAgenda", new[] { 208, Permissoes.OficinaAgendamentoVisualizar })]
        public ActionResult<TestaAgendaResult> TestaAgenda(TestaAgendaRequest request)
        {
            // Both the numeric code and the permission constant are given to the attribute as they
            // stand; the module's result is returned unchanged.
            return Ok(agendamentoModulo.TestaAgenda(request));
        }

        /// <summary>
        /// Endpoint para Gravar um registro de recall no agendamento
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("GravaRecall")]
        public ActionResult<string> GravaRecall(GravaRecallRequest request)
        {
            // Whatever GravaRecall returns is discarded; if it throws, the exception goes up and
            // the message below is not sent.
            agendamentoModulo.GravaRecall(request);
            // The fixed text is returned whenever the call above completes, whatever it did.
            return Ok("Recall atualizado!");
        }

        /// <summary>
        /// Endpoint para retornar as solicitações do popup
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("SolicitacoesPopup", new[] { 208, Permissoes.OficinaAgendamentoVisualizar })]
        public ActionResult<SolicitacoesPopupResponse> SolicitacoesPopup(SolicitacoesPopupRequest request, int codigoOrigem)
        {
            // request binds from the body and codigoOrigem from the query string, and both go to
            // the module in that order.
            return Ok(agendamentoModulo.SolicitacoesPopup(request, codigoOrigem));
        }

        /// <summary>
        /// Endpoint para retornar a lista de tipo de revisão
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("SelRegistroTipoRevisao/{Chassi}")]
        public ActionResult<SelRegistro> SelRegistroTipoRevisao(string Chassi)
        {
            // The chassis comes from the path, so it must be one non-empty segment.
            return Ok(ofiCicloTabPeriodicosItensModulo.SelRegistroTipoRevisao(Chassi));
        }

        /// <summary>
        /// Endpoint para Classificar um veículo
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ClassificarVeiculo", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<string> ClassificarVeiculo(CondicoesUsoRequest request)
        {
            // The module's string is returned as the response body.
            return Ok(ofiFichaSeguimentoModulo.ClassificarVeiculo(request));
        }

        /// <summary>
        /// Endpoint para retornar a lista de SolicitacoesPreDeterminadas
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("ObterSolicitacoesPreDeterminadas")]
        public ActionResult<List<SolicitacoesPreDeterminadasModel>> ObterSolicitacoesPreDeterminadas()
        {
            // Takes no input and has no permission list on its attribute.
            return Ok(checkinOficinaMetodosModulo.ObterSolicitacoesPreDeterminadas());
        }


        /// <summary>
        /// Endpoint para um novo agendamento da Oficina
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("SalvarAgendamentoConsultor", new[] { 208, Permissoes.OficinaAgendamentoVisualizar })]
        public ActionResult<long> SalvarAgendamentoConsultor(SalvarAgendamentoConsultorRequest request, bool? perguntaSimNao = null)
        {
            // perguntaSimNao comes from the query string and stays null when left out; the module
            // gets it unchanged together with the request, and its long result is returned.
            return Ok(agendamentoModulo.SalvarAgendamentoConsultor(request, perguntaSimNao));
        }

        /// <summary>
        /// Endpoint para retornar as funcões da tela motivo cancelamento
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("FuncoesAgendaOficina")]
        public ActionResult<List<FuncaoSimplificadaModel>> FuncoesAgendaOficina()
        {
            // The function codes are a fixed list built again on every call, so changing what the
            // screen shows means editing this list; the module reuses no earlier copy.
            return Ok(new GerFuncaoModulo().MostraGrigFuncoes(new List<int>()
        {
            96 ,253 ,410 ,334 , 274 ,343 , 576 , 577, 583 , 691, 229, 719, 722
        }));
        }

        /// <summary>
        /// Endpoint para confirmar o recebimento do veículo
        /// </summary> 
        /// <param name="request"></param>
        /// <param name="novoCodigoUsuario"></param>
        /// <param name="novaLocalizacao"></param>
        [HttpPostBeltaro("ConfirmarRecebimentoVeiculo")]
        public void ConfirmarRecebimentoVeiculo(ObterAgendaConsultorResponse request, int novoCodigoUsuario, string novaLocalizacao)
        {
            // The body has the ObterAgendaConsultorResponse shape that ObterAgendaConsultor
            // returns, so one of its rows can be posted back; the new user and location come from
            // the query string. Being void, it answers an empty 200 when the call ends without
            // error.
            ofiAtendimentoModulo.ConfirmarRecebimentoVeiculo(request, novoCodigoUsuario, novaLocalizacao);
        }

        /// <summary>
        /// Endpoint para excluir a confirmação de recebimento do veículo
        /// </summary>
        /// <param name="request"></param>
        [HttpPostBeltaro("ExcluirConfirmacaoRecebimentoVeiculo")]
        public void ExcluirConfirmacaoRecebimentoVeiculo(ObterAgendaConsultorResponse request)
        {
            // Takes the same row shape as ConfirmarRecebimentoVeiculo, and sends an empty 200 when
            // the module returns.
            ofiAtendimentoModulo.ExcluirConfirmacaoRecebimentoVeiculo(request);
        }

        /// <summary>
        /// Endpoint para registrar o início do atendimento
        /// </summary>
        /// <param name="request"></param>
        [HttpPostBeltaro("RegistrarInicioAtendimento")]
        public void RegistrarInicioAtendimento(ObterAgendaConsultorResponse request)
        {
            // Returns nothing; only an exception from the module can make the response anything
            // other than an empty success.
            ofiAtendimentoModulo.RegistrarInicioAtendimento(request);
        }

        /// <summary>
        /// Endpoint para atualizar as peças e serviços do agendamento
        /// </summary>
        /// <returns></returns>
        [HttpPostBeltaro("AtualizaPecaServicosAgendamento")]
        public ActionResult<AtualizaPecaServicosAgendamentoResult> AtualizaPecaServicosAgendamento(AtualizaPecaServicosAgendamentoRequest request)
        {
            // Forwards the request and returns the module's result object unchanged.
            return Ok(agendamentoModulo.AtualizaPecaServicosAgendamento(request));
        }

		/// <summary>
		/// Endpoint para Gerar uma PRE OS
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		[HttpPostBeltaro("GerarPreOS", new[] { 201, Permissoes.OficinaAgendamentoVisualizar })]
        public ActionResult<byte[]> GerarPreOS(GerarPreOSRequestModel request)
        {
            // The report object must carry both the file bytes and a file name, since the next
            // line uses both.
            var relatorio = new GerarPreOSModulo().GerarPreOS(request);
            // The content type is chosen from the file name's extension, compared in upper case,
            // so "x.rtf" gives ".RTF" and application/rtf, while "x.pdf" or a name with no
            // extension gives application/pdf. The result is returned directly instead of through
            // Ok.
            return new FileResponse(relatorio.Arquivo, relatorio.NomeArquivo, Path.GetExtension(relatorio.NomeArquivo).ToUpper().Equals(".RTF") ? "application/rtf" : "application/pdf");
        }

        /// <summary>
        /// Endpoint para Listar os documentos vinculados
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Contato"></param>
        /// <returns></returns>
        [HttpPostBeltaro("VincularDocumentos/Listar/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<List<VincularDocumentosListaResponse>> VincularDocumentosListar(int Empresa, int Revenda, int Contato)
        {
            // Contato is int here, unlike the long used by other endpoints, so values above int
            // range fail binding on this route.
            return Ok(agendamentoModulo.VincularDocumentosListar(Empresa, Revenda, Contato));
        }

        /// <summary>
        /// Endpoint para incluir um documento vinculado
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Contato"></param>
        /// <returns></returns>
        [HttpPutBeltaro("VincularDocumentos/Novo/{Empresa}/{Revenda}/{Contato}/", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<string> VincularDocumentosNovo(int Empresa, int Revenda, int Contato)
        {
            // The uploaded file is read by GetFormFile from the base class and passed together
            // with the route keys, so this PUT expects form content instead of JSON.
            return Ok(agendamentoModulo.VincularDocumentosUpload(Empresa, Revenda, Contato, GetFormFile()));
        }

        /// <summary>
        /// Endpoint para excluir um documento vinculado
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("VincularDocumentos/Excluir", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<string> VincularDocumentosExcluir(VincularDocumentosExcluirRequest request)
        {
            // The request shape is also used by the download endpoint, and it is forwarded without
            // checks.
            return Ok(agendamentoModulo.VincularDocumentosExcluir(request));
        }

        /// <summary>
        /// Endpoint para download de um documento vinculado
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("VincularDocumentos/Download", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<byte[]> VincularDocumentosDownload(VincularDocumentosExcluirRequest request)
        {
            // The MIME type comes from MimeKit using only the extension of request.CaminhoArquivo,
            // so that path must carry the right extension; null is passed as the file name.
            return new FileResponse(agendamentoModulo.VincularDocumentosDownload(request), null, MimeTypes.GetMimeType(Path.GetExtension(request.CaminhoArquivo)));
        }

        /// <summary>
        /// Endpoint para altera a descrição da solicitação no agendamento e na OS
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("AlterarDescricaoSolicitacao", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<string> AlterarDescricaoSolicitacao(AlterarDescricaoSolicitacaoRequest request)
        {
            // The description change gets a new ScaOsEnviarService and
            // MobileAssinaturaOrdemServicoModulo for this call only, and the module's return value
            // is not used.
            agendamentoModulo.AlterarDescricaoSolicitacao(request, new ScaOsEnviarService(), new MelveLin.Mobile.Modulo.MobileAssinaturaOrdemServicoModulo());
            // The success text is sent only if the call above did not throw.
            return Ok("Descrição da Solicitação alterada com sucesso!");
        }

        /// <summary>
        /// Endpoint para o ofi nro solicitacao tecnico
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroSolicitacao"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        [HttpGetBeltaro("DetalhesOficinaTecnica/{empresa}/{revenda}/{nroSolicitacao}/{contato}", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<RetornaDetalhesOficinaTecnica> DetalhesOficinaTecnica(int empresa, int revenda, int nroSolicitacao, long contato)
        {
            // The four route values are forwarded, and the returned object is the same type
            // ExecucaoDetalhesOficinaTecnica accepts, so it can be edited and posted back.
            return Ok(agendamentoModulo.DetalhesOficinaTecnica(empresa, revenda, nroSolicitacao, contato));
        }

        /// <summary>
        /// Endpoint para o ofi nro solicitacao tecnico
        /// </summary>
        /// <param name="request"></param>
        /// <param name="ehUpdate"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ExecucaoDetalhesOficinaTecnica/{ehUpdate}", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<string> ExecucaoDetalhesOficinaTecnica(RetornaDetalhesOficinaTecnica request, bool ehUpdate)
        {
            // ehUpdate is a route segment that must parse as a boolean, or binding fails with 400;
            // its value goes to the module unchanged.
            return Ok(agendamentoModulo.ExecucaoDetalhesOficinaTecnica(request, ehUpdate));
        }

        /// <summary>
        /// Endpoint para excluir uma solicitação do agendamento
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ExcluiSolicitacaoAgenda", new[] { 208, Permissoes.OficinaAgendamentoVisualizar })]
        public ActionResult<string> ExcluiSolicitacao(ExcluirSolicitacaoRequest request)
        {
            // A new ScaOsEnviarService is created for each exclusion and given to the module with
            // the request.
            return Ok(agendamentoModulo.ExcluiSolicitacao(request, new ScaOsEnviarService()));
        }

        /// <summary>
        /// Endpoint para retornar a lista de assistencia tecnica
        /// </summary>
        /// <returns></returns>
        [HttpPostBeltaro("SelRegistroAssistenciaTecnica")]
        public ActionResult<SelRegistro> SelRegistroAssistenciaTecnica(BuscaSelRegistro pFiltro)
        {
            // The search filter comes from the body, and the module's selection result goes back
            // unchanged.
            return Ok(vwbMontadoraAssistTecnica.SelRegistroAssistenciaTecnica(pFiltro));
        }

        /// <summary>
        /// Endpoint para retornar a lista de causador do problema
        /// </summary>
        /// <returns></returns>
        [HttpPostBeltaro("SelRegistroCausadorProblema")]
        public ActionResult<SelRegistro> SelRegistroCausadorProblema(BuscaSelRegistro pFiltro)
        {
            // Same filter shape as the other montadora lookups; only the module differs.
            return Ok(vwbMontadoraCausadorProb.SelRegistroCausadorProblema(pFiltro));
        }

        /// <summary>
        /// Endpoint para Consulta Solicitação Cancelada
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="cliente"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [HttpGetBeltaro("ConsultaSolicitacaoCancelada/{empresa}/{revenda}/{cliente}", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<List<RetornaConsultaSolicitacaoCancelada>> ConsultaSolicitacaoCancelada(int empresa, int revenda, int cliente)
        {
            // Declared with both AcceptVerbs("GET") and the GET route attribute; company, store
            // and client come from the route.
            return Ok(agendamentoModulo.ConsultaSolicitacaoCancelada(empresa, revenda, cliente));
        }

        /// <summary>
        /// Endpoint para Incluir Solicitacao Cancelada
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("IncluirSolicitacaoCancelada", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<string> IncluirSolicitacaoCancelada(ConsultaSolicitacaoCancelada request)
        {
            // Like ExcluiSolicitacao, it gives the module a new ScaOsEnviarService built for this
            // request.
            return Ok(agendamentoModulo.IncluirSolicitacaoCancelada(request, new ScaOsEnviarService()));
        }

        /// <summary>
        /// Endpoint para Detalhes da Oficina
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("DetalhesOficina", [Permissoes.OficinaAgendamentoVisualizar])]
        public ActionResult<RetornaDetalhesOficina> DetalhesOficina(DetalhesOficinaRequest request)
        {
            // Forwards the request and returns the module's details object.
            return Ok(agendamentoModulo.DetalhesOficina(request));
        }

        /// <summary>
        /// Endpoint para Confirma Detalhes Oficina
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ConfirmaDetalhesOficina")]
        public ActionResult<string> ConfirmaDetalhesOficina(ConfirmaDetalhesOficina request)
        {
            // The module's return value is ignored, and a new ScaOsEnviarService is built for the
            // call.
            agendamentoModulo.ConfirmaDetalhesOficina(request, new ScaOsEnviarService());
            // The fixed confirmation is returned only when the call above finishes without an
            // exception.
            return Ok("Detalhes atualizados com sucesso!");
        }

        /// <summary>
        /// Endpoint para retornar a lista de Codigo de Falha
        /// </summary>
        /// <returns></returns>
        [HttpPostBeltaro("SelRegistroCodFalha")]
        public ActionResult<SelRegistro> SelRegistroCodFalha(BuscaSelRegistro pFiltro)
        {
            // Uses the same BuscaSelRegistro filter shape as the other montadora lookups.
            return Ok(vwbMontadoraCodFalhaModulo.SelRegistroCodFalha(pFiltro));
        }

        /// <summary>
        /// Endpoint para Retorna Placa Troca
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("PlacaChangeAgenda")]
        public ActionResult<PlacaChassiChangeAgendaResult> PlacaChangeAgenda(PlacaChassiChangeAgendaRequest request)
        {
            // Shares its request and result types with ChassiChangeAgenda; only the module method
            // called is different.
            return Ok(agendamentoModulo.PlacaChangeAgenda(request));
        }

        /// <summary>
        /// Endpoint para Retorna Chassi Troca
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ChassiChangeAgenda")]
        public ActionResult<PlacaChassiChangeAgendaResult> ChassiChangeAgenda(PlacaChassiChangeAgendaRequest request)
        {
            // The same request shape as PlacaChangeAgenda, sent to the chassis variant of the
            // module method.
            return Ok(agendamentoModulo.ChassiChangeAgenda(request));
        }
    }
}
