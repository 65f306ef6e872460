using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.Mobile
{
    [ApiController]
    [Route("Mobile")]
    public class MobileController : ControllerBase
    {
        private readonly DashboardVWModulo dashboard = new();
        private readonly FatVendedorModulo fatVendedor = new();
        private readonly MobCheckinModulo mobCheckin = new();
        private readonly MobFotoCapaModulo mobFotoCapaModulo = new();
        private readonly GerBuscaDescontosPendentesModulo gerBuscaDescontosPendentes = new();
        private readonly GerParearDispositivoModulo gerParearDispositivo = new();
        private readonly GerDefineMensagemComoLidaModulo gerDefineMensagemComoLida = new();
        private readonly GerBuscaAprovacoesPendentesModulo gerBuscaAprovacoesPendentes = new();
        public MobileController() { }

        [HttpPost]
        [Route(nameof(ObterTaxaConversao))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<decimal> ObterTaxaConversao([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                decimal result = dashboard.ObterTaxaConversao(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterFaturamento))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<DashboardFaturamentoModel> ObterFaturamento([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                DashboardFaturamentoModel result = dashboard.ObterFaturamento(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPassagem))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<DashboardPassagemModel> ObterPassagem([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                DashboardPassagemModel result = dashboard.ObterPassagem(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterHistoricoTaxaConversao))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardHistoricoTaxaConversaoModel>> ObterHistoricoTaxaConversao([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardHistoricoTaxaConversaoModel> result = dashboard.ObterHistoricoTaxaConversao(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterHistoricoPerformance))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardHistoricoPerformanceModel>> ObterHistoricoPerformance([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardHistoricoPerformanceModel> result = dashboard.ObterHistoricoPerformance(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterMotivosNaoCompra))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterMotivosNaoCompra([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardDesPerModel> result = dashboard.ObterMotivosNaoCompra(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterMotivosNaoCompraPorCategoria))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterMotivosNaoCompraPorCategoria([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardDesPerModel> result = dashboard.ObterMotivosNaoCompraPorCategoria(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPecasNaoVendidasTop3))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterPecasNaoVendidasTop3([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardDesPerModel> result = dashboard.ObterPecasNaoVendidasTop3(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoPorRevisao))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoPorRevisao([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardDesPerModel> result = dashboard.ObterConversaoPorRevisao(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route("ObterConsultores/{empresa}/{revenda}")]
        public ActionResult<List<ConsultorModel>> ObterConsultores(int empresa, string revenda)
        {
            try
            {
                List<ConsultorModel> result = fatVendedor.ObterConsultoresAgendaOficina(empresa, revenda);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), empresa + revenda, JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPecasNaoVendidas))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardPecasNaoVendidasModel>> ObterPecasNaoVendidas([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardPecasNaoVendidasModel> result = dashboard.ObterPecasNaoVendidas(Filtro, false);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPecasNaoVendidasTop5))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardPecasNaoVendidasModel>> ObterPecasNaoVendidasTop5([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardPecasNaoVendidasModel> result = dashboard.ObterPecasNaoVendidas(Filtro, true);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoTipoCampanhaTop5))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoTipoCampanhaTop5([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardDesPerModel> result = dashboard.ObterConversaoTipoCampanhaTop5(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoTempo))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoTempo([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardDesPerModel> result = dashboard.ObterConversaoTempo(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoLembreteNovaPassagem))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoLembreteNovaPassagem([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                List<DashboardDesPerModel> result = dashboard.ObterConversaoLembreteNovaPassagem(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ObterAlertaCheckin) + "/{empresa}/{revenda}/{cliente}/{nrocheckin}")]
        [ProducesResponseType(typeof(AlertaCheckinModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<AlertaCheckinModel> ObterAlertaCheckin(int empresa, int revenda, int cliente, int nrocheckin)
        {
            try
            {
                var obj = mobCheckin.ObterAlertaCheckin(empresa, revenda, cliente, nrocheckin);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Cliente: {cliente} / NroCheckin: {nrocheckin}", JsonConvert.SerializeObject(obj), "", "log");

                return Ok(obj);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Cliente: {cliente} / NroCheckin: {nrocheckin}", ex.Message, "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ObterDescontosPendentes) + "/{codUser}")]
        public ActionResult<List<GerBuscaDescontosPendentesModel>> ObterDescontosPendentes(int codUser)
        {
            try
            {
                List<GerBuscaDescontosPendentesModel> result = gerBuscaDescontosPendentes.GetDescontosPendentes(codUser);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), codUser.ToString(), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ParearDispositivo) + "/{codDispositivo}/{pin}")]
        public ActionResult<GerParearDispositivoModel> ParearDispositivo(string codDispositivo, int pin)
        {
            try
            {
                GerParearDispositivoModel result = gerParearDispositivo.GetParearDispositivo(codDispositivo, pin);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), codDispositivo, JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(GerDefineMensagemComoLida))]
        public ActionResult<GerDefineMensagemComoLidaModel> GerDefineMensagemComoLida([FromBody] GerDefineMensagemComoLidaFiltro Filtro)
        {
            try
            {
                GerDefineMensagemComoLidaModel result = gerDefineMensagemComoLida.GetDefineMensagemComoLida(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ObterAprovacoesPendentes) + "/{codUser}")]
        public ActionResult<List<GerBuscaAprovacoesPendentesModel>> ObterAprovacoesPendentes(int codUser)
        {
            try
            {
                List<GerBuscaAprovacoesPendentesModel> result = gerBuscaAprovacoesPendentes.GetAprovacoesPendentes(codUser);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), codUser.ToString(), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(AtualizaPeriodico) + "/{empresa}/{revenda}/{nroCheckin}/{periodico}")]
        public ActionResult<string> AtualizaPeriodico(int empresa, int revenda, int nroCheckin, int periodico)
        {
            try
            {
                mobCheckin.updatePeriodico(empresa, revenda, nroCheckin, periodico);
                string result = string.Format("{0} alterado com sucesso!", "Tipo de Revisão");

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), (empresa + revenda + nroCheckin + periodico).ToString(), result, "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ObterTermoResponsabilidade) + "/{empresa}/{revenda}")]
        public ActionResult<string> ObterTermoResponsabilidade(int empresa, int revenda)
        {
            try
            {
                var result = new MelveLin.Oficina.Modulo.OfiParametroModulo().RetornaTextoOSTermoResponsabilidade(empresa, revenda);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), (empresa + revenda).ToString(), result, "", "log");

                return result;
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(IncluirNovoContatoMobile))]
        public ActionResult<int> IncluirNovoContatoMobile(ParametroNovoContato novoContato)
        {
            try
            {
                var BLL = new MelveLin.CRM.Modulo.CacContatoModulo();

                int result = BLL.NovoContato(novoContato.Situacao, novoContato.DesContato, novoContato.AtivoPassivo, novoContato.Origem, novoContato.Departamento,
                                          novoContato.Tipo, novoContato.SubTipo, novoContato.Usuario, novoContato.Encaminhado, novoContato.Cliente, novoContato.Forma,
                                          novoContato.OrigemTrafego, novoContato.Empresa, novoContato.Revenda, novoContato.ContatoOrigem,
                                          novoContato.DataHoraContato, novoContato.TipoAtendimento, novoContato.TipoTrafego, novoContato.AnoAgenda, novoContato.MesAgenda, novoContato.PreVenda);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(novoContato), result.ToString(), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterCheckList) + "/{Empresa}/{Revenda}/{NroOrdemServico}")]
        public ActionResult<string> ObterCheckList(int Empresa, int Revenda, int NroOrdemServico, ObterCheckListMecanicoModal obj)
        {
            try
            {
                var result = new ChecklistMecanicoModulo().ObterCheckList(Empresa, Revenda, NroOrdemServico, obj.emailCliente);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, result.ToString(), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [AcceptVerbs("POST")]
        [Route(nameof(CarregaParametrosValoresOrcamento))]
        [ProducesResponseType(typeof(CarregaParametrosValoresOrcamentoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<CarregaParametrosValoresOrcamentoResponseModel> CarregaParametrosValoresOrcamento(CarregaParametrosValoresOrcamentoRequestModel Parametros)
        {
            try
            {
                var result = new Application.Mobile.Modulo.MobCheckinModulo().CarregaParametrosValoresOrcamento(Parametros);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(Parametros), Newtonsoft.Json.JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(Parametros), ex.Message, "", "log");

                return StatusCode(clErrors.StatusCode ?? 500, clErrors.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("Lorneren/Moto/Valida/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> VerificaValores(int Empresa, int Revenda, int? nroOs = null, int? nroCheckin = null)
        {
            try
            {
                MobileMetodos.VerificaValores(Empresa, Revenda, nroOs, nroCheckin);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} /  Revenda: {Revenda} / NroOs: {nroOs} / NroCheckin: {nroCheckin}", "True", "", "log");

                return Ok(true);
            }
            catch (Exception ex)
            {
                var clErrors = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} /  Revenda: {Revenda} / NroOs: {nroOs} / NroCheckin: {nroCheckin}", ex.Message, "", "log");

                return StatusCode(clErrors.StatusCode ?? 500, clErrors.Value);
            }
        }

        [HttpPost]
        [Route(nameof(GravaClienteRetirada))]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(string), 500)]
        public ActionResult<bool> GravaClienteRetirada(GravaClienteRetiradaModel parametros)
        {
            try
            {
                mobCheckin.GravaClienteRetirada(parametros);

                return Ok(true);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), "", clErrors.ToString(), "", "log");

                return StatusCode(500, clErrors);
            }
        }
    }
}
